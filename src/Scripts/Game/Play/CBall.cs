/*
 * A pitched baseball that first follows a named iTween path and, when hit, is handed over to
 * rigidbody physics and returned to CBallObjectPool after a delay. ball_state links the two
 * phases: move_to_begin_position sets THROWING, and on_hitted switches to FLYING and ignores later
 * hits until the ball is pitched again. Touching an "obstacle" trigger freezes and hides the ball.
 * Hiding happens through the child mesh renderer only, so the GameObject stays active until the
 * pool takes it back.
 */
using UnityEngine;
using System.Collections;

public class CBall : MonoBehaviour 
{
	/// <summary>
	/// Shared by every ball; this many seconds after a hit, the ball goes back to the pool.
	/// </summary>
	public static float ball_destroy_time = 5.0f;		// 몇 초 후 보여지지 않는지

	private MeshRenderer ball_mesh_renderer;
	private ScrollingUVs_Spinning_start_time ball_scrolling;

	/// <summary>
	/// Length of the predicted landing vector, computed once per hit; it keeps the last hit's value
	/// until the next hit.
	/// </summary>
	public float arrived_distance{ get; private set; }
	public BALL_STATE ball_state{ get; private set; }
	public CBallEffect ball_effect{ get; private set; }

	// Use this for initialization
	void Awake() 
	{
		// 처음에는 해당 컴포넌트 비활성화 해놓기
		GetComponent<iTweenEvent>().playAutomatically = false;
		// Starting in THROWING lets the first on_hitted through its guard.
		ball_state = BALL_STATE.THROWING;
		ball_effect = GetComponent<CBallEffect>();
		// Both lookups need a child with this exact name; if it is missing, FindChild returns null
		// and Awake throws.
		ball_mesh_renderer = transform.FindChild( "BB_Ball_A001" ).GetComponent<MeshRenderer>();
		ball_scrolling = transform.FindChild( "BB_Ball_A001" ).GetComponent<ScrollingUVs_Spinning_start_time>();
	}
	
	public void reset_position( float z = 0.1701736f )
	{
		// Local position, so it is relative to the parent, for example the hand set by
		// attach_to_hand.
		transform.localPosition = new Vector3( 0.0f, 0.7056656f, z );
	}
	
	public void move_to_begin_position( string ball_type, float duration )
	{
		// Starts from the first point of the named path; the path must exist.
		move_to_begin_position( ball_type, duration, iTweenPath.GetPath( ball_type )[ 0 ] );
	}
	
	public void move_to_begin_position( string ball_type, float duration, Vector3 begin_position )
	{
		// Cancels a pending delayed deactivation from an earlier hit, so a reused ball is not sent
		// back to the pool mid-pitch.
		StopAllCoroutines();

		ball_state = BALL_STATE.THROWING;

		// 피치모션 재생
		GetComponent<iTweenEvent>().Values[ "path" ] = ball_type;
		GetComponent<iTweenEvent>().Values[ "time" ] = duration;

		GetComponent<iTweenEvent>().Values[ "easetype" ] = CSingletonMonobehaviour<CPlayManager>.Instance.PitchingEaseType;

		// 초기 위치값 전달
		transform.position = begin_position;

		// 리지드 바디 정지
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().velocity = Vector3.zero;

		// 속성 재설정
		gameObject.SetActive( true );
		set_visible( true );

		// Must come after the Values edits above, which the tween reads when it starts.
		GetComponent<iTweenEvent>().Play();
	}

	void OnTriggerEnter( Collider col )
	{
		if( col.gameObject.tag.Equals( "obstacle" ) )
		{
			// 일단, 장애물을 만나면 정지함.
			GetComponent<Rigidbody>().isKinematic = true;
			GetComponent<Rigidbody>().velocity = Vector3.zero;

			// The origin is 10 units behind the ball, and the ray reaches 20 units forward. For a
			// ball at z=5 the ray spans z=-5 to z=15, so it finds the obstacle's surface on either
			// side; the obstacle must carry CObstacleMovement.
			Vector3 origin = transform.position - new Vector3( 0.0f, 0.0f, 10.0f );
			Ray ray = new Ray( origin, Vector3.forward );
			RaycastHit hitInfo;

			if( Physics.Raycast( ray, out hitInfo, 20.0f ) )
			{
				col.gameObject.GetComponent<CObstacleMovement>().on_broken( hitInfo.point );
			}

			set_visible( false );
		}
	}

	public void on_hitted( CHittingManager.HIT_TIMING hit_timing, bool homerun, Vector3 velocity, float vertical_angle, float horizon_angle )
	{
		// A ball already in flight ignores further hits.
		if( ball_state == BALL_STATE.FLYING )
		{
			return;
		}

		ball_state = BALL_STATE.FLYING;

		StopAllCoroutines();

		StartCoroutine( routine_hit( hit_timing, homerun, velocity, vertical_angle, horizon_angle ) );
	}

	private IEnumerator routine_hit( CHittingManager.HIT_TIMING hit_timing, bool homerun, Vector3 velocity, float vertical_angle, float horizon_angle )
	{
		// Removing the iTween component stops the pitch motion, so the tween does not keep moving
		// the ball once physics takes over.
		Destroy( GetComponent<iTween>() );
		reset_position();

		if( homerun )
		{
			CSingletonMonobehaviour<CGameManager>.Instance.camera_shake();
		}

		// 회전변환값 초기화
		gameObject.transform.rotation = Quaternion.identity;

		// 리지드 바디 활성화
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().isKinematic = false;
		// The velocity is zeroed first, so VelocityChange leaves the ball moving at exactly
		// `velocity`, whatever its mass.
		GetComponent<Rigidbody>().AddForce( velocity, ForceMode.VelocityChange );

		// 도착 예상 위치 계산
		Vector3 target = CTrajectoryUtility.calculate_position_to_arrive( velocity );
		arrived_distance = target.magnitude;

		// 몇 초 후에 안 보임
		StartCoroutine( routine_delayed_deactive( ball_destroy_time ) );
		set_visible( true );

		// StartCoroutine runs everything above at once within on_hitted; this yield only ends the
		// routine.
		yield return null;
	}

	public void destroy_now()
	{
		// The ball is not destroyed; the pool deactivates it and keeps it for reuse.
		CSingletonMonobehaviour<CBallObjectPool>.Instance.push( this.gameObject );
	}

	private IEnumerator routine_delayed_deactive( float delay )
	{
		yield return new WaitForSeconds( delay );
		destroy_now();
	}

	public void attach_to_hand( Transform hand )
	{
		transform.parent = hand;
	}

	public void detatch_from_hand()
	{
		transform.parent = null;
	}

	public void set_visible( bool flag )
	{
		ball_mesh_renderer.enabled = flag;
	}

	public void set_scrolling( bool flag )
	{
		ball_scrolling.enabled = flag;
	}

	/// <summary>
	/// Freezes the ball without changing ball_state.
	/// </summary>
	public void stop()
	{
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
}

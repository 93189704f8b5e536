/*
 * Keeps reusable ball objects made from the "prefabs/ball" resource. It also tracks the ones
 * handed out in live_objects, so restore_all can take back every ball in play. initialize must run
 * before pop or push. Objects come out inactive and are deactivated and frozen again when
 * returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class CBallObjectPool : CSingletonMonobehaviour<CBallObjectPool> 
{
	private const short MAX_POOL_SIZE = 10;					// 풀에 넣어두는 최대 수(이전 10개까지 존재 가능)

	private GameObject prefab_ball;
	private CGameObjectpool< GameObject > baseball_pool;

	private List< GameObject > live_objects;				// 플레이 중에 사용되는 야구공 리스트

	// Use this for initialization
	public void initialize() 
	{
		prefab_ball = Resources.Load( "prefabs/ball" ) as GameObject;

		// The factory makes inactive copies, so the caller activates each ball;
		// CBall.move_to_begin_position does this.
		baseball_pool = new CGameObjectpool< GameObject >( MAX_POOL_SIZE, prefab_ball, ( GameObject original ) =>
		{
			GameObject newObj = GameObject.Instantiate( original );
			newObj.SetActive( false );
            return newObj;
		} );

		live_objects = new List< GameObject >();
	}

	public GameObject pop() 
	{
		GameObject ret = baseball_pool.pop();

		// 리스트에 추가
		live_objects.Add( ret );

		return ret;
	}

	private void restore( GameObject ball )
	{
		baseball_pool.push( ball );
		// Deactivation also stops any CBall coroutines, such as the delayed return.
		ball.SetActive( false );

		// 밑의 내용은 CBall.cs를 참조
		ball.GetComponent<Rigidbody>().isKinematic = true;
		ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Destroy( ball.GetComponent<iTween>() );
	}

	public void push( GameObject ball )
	{
		restore( ball );

		// If the ball is not in the list, Remove does nothing and the ball is still pooled.
		live_objects.Remove( ball );
	}

	public void restore_all()
	{
		for( int i=0; i<live_objects.Count; i++ )
		{
			restore( live_objects[ i ] );
		}

		// Cleared once after the loop instead of removing items one at a time while iterating.
		live_objects.Clear();
	}
}

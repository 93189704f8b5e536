/*
 * Keeps one object pool per key for UI prefabs that appear many times, plus a list of the objects
 * taken from each pool. make_objectpool must run for a key before pop or any restore uses it. pop
 * hands out an object and records it, restore_all_to_pool returns every recorded object and
 * deactivates it, and restore_to_pool_immediately returns a single one. The UI_STATE overloads use
 * the enum name as the key, so they share keys with the string versions.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMultipleUIObjectManager : CSingletonMonobehaviour<CMultipleUIObjectManager> {

    private void Awake()
    {
        ui_objects  = new Dictionary<string, CGameObjectpool<GameObject>>();
        used_states = new Dictionary<string, List<GameObject>>();
    }

    Dictionary<string, CGameObjectpool<GameObject>> ui_objects;
    Dictionary<string, List<GameObject>> used_states;

    public delegate void FuncData( GameObject obj );
    // Add UI To ObjectPool
    public void make_objectpool( UI_STATE state, GameObject obj, short count_to_create )
    {
        make_objectpool( key : state.ToString(), obj : obj, count_to_create: count_to_create );
    }
    public void make_objectpool( string key, GameObject obj, short count_to_create )
    {
        // A second call for the same key is ignored, so the first template and count are kept.
        if ( ui_objects.ContainsKey( key ) )
        {
            return;
        }

        ui_objects.Add( key: key,
                        value: new CGameObjectpool<GameObject> ( count_to_create, obj, 
                                        ( GameObject original ) =>
                                        {
                                            // Each pooled copy is cloned from the template under
                                            // the same parent, with the same local position,
                                            // rotation and scale, and starts inactive.
                                            var i_obj                       = Instantiate( obj ) as GameObject;
                                            i_obj                           .transform.parent      = obj.transform.parent;
                                            i_obj                           .transform.localPosition      = obj.transform.localPosition;
                                            i_obj                           .transform.localEulerAngles   = obj.transform.localEulerAngles;
                                            i_obj                           .transform.localScale         = obj.transform.localScale;
                                            i_obj                           .SetActive( false );
                                            return i_obj;
                                        } ) );
        used_states.Add( key, new List<GameObject>() );
    }

	// get object
    public GameObject pop( UI_STATE state )
    {
        return pop( state.ToString() );
    }

    public GameObject pop( string key )
    {
        // A key that make_objectpool never created throws KeyNotFoundException from the dictionary
        // indexer.
        var obj     = ui_objects[key].pop();
        used_states[key].Add( obj );

        return obj;
    }

    // restore object
    public void restore_all_to_pool( UI_STATE state )
    {
        restore_all_to_pool( state.ToString() );
    }

    public void restore_all_to_pool( string key )
    {
        if ( false == used_states.ContainsKey( key ) )
        {
            return;
        }

        // restore_to_pool leaves the used list alone, so the list is cleared once after the loop.
        used_states[key].ForEach( ( GameObject obj ) =>
        {
            restore_to_pool( key: key, obj: obj );
        } );

        used_states[key].Clear();
    }

    void restore_to_pool( UI_STATE state, GameObject obj )
    {
        restore_to_pool( state.ToString(), obj );
    }

    void restore_to_pool( string key, GameObject obj )
    {
        ui_objects[ key ].push( obj );
        obj.SetActive( false );
    }

    public void restore_to_pool_immediately( UI_STATE state, GameObject obj )
    {
        restore_to_pool_immediately( key: state.ToString(), obj: obj );
    }

    public void restore_to_pool_immediately( string key, GameObject obj )
    {
        ui_objects[ key ].push( obj );
        // Unlike restore_to_pool, this also drops the object from the used list, so a later
        // restore_all_to_pool won't push it a second time.
        used_states[key].Remove( obj );
        obj.SetActive( false );
    }
}

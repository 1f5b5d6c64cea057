/*
 * Fills caller-held GUIObject references by name from the "Game" screen dock, leaving references
 * that are already set untouched, and returns true only when every requested reference ends up
 * non-null.
 */
using UnityEngine;

public class GUIObjectSearcher
{

    public static bool SearchForGUIObjects( ref GUIObject obj1, string name1 )
    {
        return _SearchForGUIObject( ref obj1, name1 );
    }

    public static bool SearchForGUIObjects( ref GUIObject obj1, string name1, ref GUIObject obj2, string name2 )
    {
        // The && short-circuits: if the first lookup fails, the second reference is not searched
        // and keeps its current value.
        return _SearchForGUIObject( ref obj1, name1 ) && _SearchForGUIObject( ref obj2, name2 );
    }

    public static bool SearchForGUIObjects( ref GUIObject obj1, string name1, ref GUIObject obj2, string name2, ref GUIObject obj3, string name3 )
    {
        return _SearchForGUIObject( ref obj1, name1 ) && _SearchForGUIObject( ref obj2, name2 ) && _SearchForGUIObject( ref obj3, name3 );
    }

    /// <summary>
    /// A reference that is already non-null returns true with no dock lookup, so repeated calls
    /// only search until the first success.
    /// </summary>
    private static bool _SearchForGUIObject( ref GUIObject obj, string name )
    {
        if( obj == null )
        {
            GUIScreenDock loadDock = Facades<GUILayoutFacade>.Instance.GetDock( "Game" );
            if( loadDock != null )
            {
                // The as cast yields null when the found item is not a GUIObject, so such a match
                // counts as a failure.
                obj = loadDock.getNeuron( name ) as GUIObject;
            }

            return( obj != null );
        }
        else if( obj != null )
        {
            return true;
        }
        return false;
    }
}

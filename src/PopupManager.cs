using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is an updated version of a basic popup manager.
/// 
/// The main addition of this new poppup manager is that it assumes that all 
/// popups will be the exact same size as the camera.  It then positions each 
/// popup to be at the same location but differing only by the popupSeparation 
/// amount in the z direction.  Additionally, it scales 
/// the popups to be one fifth of there original size (presuming the popup 
/// prefabs start at the correct full screen size).  This allows us to make 
/// all the popups in Unity at a fullscreen size, but then see them 
/// all positioned in there right locations. 
/// 
/// Also, it modifies the input blocking 
/// to block input if the popup stack is not empty.  The input blocker now covers the 
/// entire popup stack, and will appear under the latest popup when reposition it. 
/// </summary>
public class PopupManager : MonoBehaviour
{
    public event Action<bool> HasFullScreenPopupChanged;

    // This is mostly for an aesthetic look.  This pushes the popups into the
    // correct distances, but all popups are assumed to be the same size of the camera, 
    // So they look like they appear correctly.  Then they are resized later when 
    // needed
    const float expectedCameraSize = 5;
    public const float popupSeparation = -5f;
    Camera guiCamera; // we use this to scale input blocker according to the screen
    static PopupManager _instance = null;
    public static PopupManager Instance { get { return _instance; } }

    GameObject _inputBlocker; // blocker to block input
    bool _cachedHasFullScreenPopup;

    // popups that are open
    List<MonoBehaviour> popupsOpen = new List<MonoBehaviour>();


    public static void CreateInstance()
    {
        if( _instance == null ) {
            GameObject go = new GameObject( "PopupManager" );
            _instance = go.AddComponent<PopupManager>();
            // Keeps the manager and its blocker child alive across scene loads.
            DontDestroyOnLoad( _instance );
        }
    }


    void Awake()
    {
        CreateInputBlocker();
        _cachedHasFullScreenPopup = false;
    }
    
    
    void OnDestroy()
    {
        // Clears the static only when this object is the registered instance.
        if( _instance == this ) {
            _instance = null;
        }
    }


    void CreateInputBlocker()
    {
        _inputBlocker = new GameObject( "InputBlocker" );

        // NGUI will only raycast on objects with one of these components.
        // Have to activate the gameobject (the panel causes it to be visible).
        _inputBlocker.AddComponent<UIPanel>();

        // Adjust parent/child relationship

        Hierarchy.ParentToAndResetLocals( _inputBlocker.transform, transform );

        // we also want this gameobject on the  gui layer whcih it needs to stay on
        _inputBlocker.layer = 14;

        BoxCollider bx = _inputBlocker.AddComponent<BoxCollider>();

        // Add on the box collider
        // true up the input blocker
        bx.size = new Vector3( 6f, 4f );

        // Stays hidden until a popup is registered.
        _inputBlocker.SetActive( false );
    }


    // These are called normally when each popup is added or subtracted, 
    // then RepositionBlocker is called afterwards to reposition this
    public void RegisterPopup( MonoBehaviour popup, bool resize = true, bool reposition = true )
    {
        popupsOpen.Add( popup );

        if( reposition ) {
            Vector3 pos = popup.transform.localPosition;
            // The first popup goes to z -5 and the third to -15. Each new popup is one separation
            // closer than the one before.
            pos.z = popupsOpen.Count * popupSeparation;
            popup.transform.localPosition = pos;
        }

        if( resize ) {
            // Possibly adjust the scale to the proper amount compared to the cameraObject's projection 
            popup.transform.localScale *= 0.2f;
        }

        RepositionInputBlocker();
        CheckHasFullScreenPopupChanged();
    }
    
    public static void UnregisterPopup( MonoBehaviour popup )
    {
        // Does nothing if there is no instance or the popup was never registered. Only the first
        // matching entry is removed.
        if( _instance != null && _instance.popupsOpen.Remove( popup ) ) {
            _instance.RepositionPopups();
            _instance.CheckHasFullScreenPopupChanged();
        }
    }


    // Call this when a panel is destroyed or when resizing
    void RepositionPopups()
    {
        CleanUpMissingPopups();
        for( int count = 0; count < popupsOpen.Count; ++count ) {
            MonoBehaviour popup = popupsOpen[count];

            // calculate the new position
            Vector3 pos = popup.transform.localPosition;
            // Recomputes every z from the list index, so removing a middle popup closes the gap
            // and keeps the order.
            pos.z = ( count + 1 ) * popupSeparation;

            // now move to the new position
            popup.transform.localPosition = pos;
        }

        RepositionInputBlocker();
    }
    

    /// <summary>
    /// Shows the blocker only while the stack is non-empty, and sets multi-touch to the opposite of
    /// that.
    /// </summary>
    void RepositionInputBlocker()
    {
        if( _inputBlocker == null ) {
            return;
        }

        if( IsAnyPopupOpen() ) {
            _inputBlocker.SetActive( true );//block input when popups are blocker
            
            // Adding 2.5, half the separation, puts the blocker just behind the top popup, between
            // it and the one under it. With the top popup at z -10, the blocker goes to -7.5,
            // still in front of the popup at -5.
            float z_to_pos = popupsOpen[popupsOpen.Count - 1].transform.position.z - -2.5f;
            Hierarchy.PositionZ( _inputBlocker.transform, z_to_pos );
        }
        else {
            _inputBlocker.SetActive( false ); // no need to block if no popups are opened
        }

        // when a popup is open, don't want multi touch
        InputInfo.MultiTouchEnabled = !_instance.IsAnyPopupOpen();
    }

    
    void CleanUpMissingPopups()
    {
        // Walks backwards so RemoveAt does not skip the entry after a removed one. The null test
        // also catches popups Unity has already destroyed.
        for( int count = popupsOpen.Count - 1; count >= 0; count-- ) {
            if( popupsOpen[count] == null ) {
                popupsOpen.RemoveAt( count );
            }
        }
        RepositionInputBlocker();
    }


    public void Clear()
    {
        for( int count = popupsOpen.Count-1; count >= 0; count-- ) {
            popupsOpen.RemoveAt( count );
        }
        RepositionInputBlocker();
        CheckHasFullScreenPopupChanged();
    }


    public bool IsAnyPopupOpen()
    {
        return popupsOpen.Count > 0;
    }
    
    
    public T GetPopupOfType<T>() where T : MonoBehaviour
    {
        // Find returns the oldest match and FindLast the newest. A popup matches if it is exactly
        // T or carries a T component.
        MonoBehaviour popup = Instance.popupsOpen.Find( x => x.GetType() == typeof( T ) || x.GetComponent<T>() != null );
        return popup == null ? null : ( popup as T ?? popup.GetComponent<T>() );
    }
    
    public T GetLastPopupOfType<T>() where T : MonoBehaviour
    {
        MonoBehaviour popup = Instance.popupsOpen.FindLast( x => x.GetType() == typeof( T ) || x.GetComponent<T>() != null );
        return popup == null ? null : ( popup as T ?? popup.GetComponent<T>() );
    }


    public bool IsLastPopupOfType<T>() where T : MonoBehaviour
    {
        if( Instance.popupsOpen.Count == 0 ) {
            return false;
        }
        MonoBehaviour popup = Instance.popupsOpen[Instance.popupsOpen.Count - 1];
        return popup.GetType() == typeof( T ) || popup.GetComponent<T>() != null;
    }
    
    
    void CheckHasFullScreenPopupChanged()
    {
        bool hasFullScreenPopup = CalculateHasFullScreenPopup();
        if( _cachedHasFullScreenPopup != hasFullScreenPopup ) {
            // The cache is updated before the event is raised, so handlers that call
            // HasFullScreenPopup see the new value. The event fires only when the value changes.
            _cachedHasFullScreenPopup = hasFullScreenPopup;
            if( HasFullScreenPopupChanged != null ) {
                HasFullScreenPopupChanged( hasFullScreenPopup );
            }
        }
    }
    
    bool CalculateHasFullScreenPopup()
    {
        for( int i = 0; i < popupsOpen.Count; i++ ) {
            MonoBehaviour popup = popupsOpen[i];
            PopupInfo info = popup.GetComponent<PopupInfo>();
            if( info != null && info.IsFullScreen ) {
                return true;
            }
        }

        return false;
    }
    
    public bool HasFullScreenPopup()
    {
        return _cachedHasFullScreenPopup;
    }
}

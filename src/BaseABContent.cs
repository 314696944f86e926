/*
 * Instantiates an inventory prefab under the "Inventory" child on Awake and keeps its
 * PlayerInventory. It also binds every child SpriteRoot and EZScreenPlacement, inactive ones
 * included, to the GUI camera. Selecting an item stores it for GetSelectedItem and asks the
 * inventory to compare against it.
 */
using System;
using UnityEngine;

public class BaseABContent : BaseContent
{
    public CharType type;
    public GameObject inventoryPrefab;

    [NonSerialized]
    public PlayerInventory inventory;

    protected BaseInterfaceListener parent;
    Item selectedItem;

    public GameObject Model { get; protected set; }

    public virtual void Awake()
    {
        // Awake overwrites any type set in the inspector, so a subclass must assign its own type
        // after calling this.
        type = CharType.NotPlayerType;
        
        GameObject go = Instantiate(inventoryPrefab) as GameObject;

        go.transform.parent = transform.Find("Inventory");
        go.transform.localPosition = Vector3.zero;

        inventory = go.GetComponent<PlayerInventory>();

        SpriteRoot[] sprites = GetComponentsInChildren<SpriteRoot>(true);
        foreach (SpriteRoot sprite in sprites)
        {
            sprite.SetCamera(GUICamera.Instance.camera);
        }
        EZScreenPlacement[] placements = GetComponentsInChildren<EZScreenPlacement>(true);
        foreach (EZScreenPlacement p in placements)
        {
            p.SetCamera(GUICamera.Instance.camera);
        }
    }

    public virtual void Refresh()
    {

    }

    public virtual void SelectedItem(Item item)
    {
        selectedItem = item;
        
        // Relies on Awake having created the inventory; calling this earlier dereferences a null
        // inventory.
        inventory.CompareWithItem(item);

        
    }

    public Item GetSelectedItem
    {
        get
        {
            return selectedItem;
        }
    }
}

/*
 * Drag-drop item that only holds a prefab reference and adds no behaviour.
 */
using UnityEngine;

public class RosterEntryDragItem : UIDragDropItem
{
    public GameObject prefab;
}

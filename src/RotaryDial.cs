/*
 * Moves an NGUI centre-on-child scroll view through its MenuCanvas entries on a timer, centering
 * the next entry in name order every inBetweenTime seconds. StartRotary collects and sorts the
 * entries, freezes the scroll view when there is at most one child, and otherwise starts the
 * Rotary coroutine if it is not already running. The coroutine listens to onCenter, and a
 * centering on any object other than the one it last chose counts as a manual drag: it stops the
 * cycle and unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UICenterOnChild))]
public class RotaryDial : MonoBehaviour
{
    public float inBetweenTime = 5f;
    public UIScrollView scrollView;
    public List<Transform> allEntries;

    UICenterOnChild centerChild;
    int entryCount;
    Transform currentTransform;
    Coroutine rotaryRoutine;

	void Awake()
	{
        centerChild = GetComponent<UICenterOnChild>();
        // Replaces any scrollView set in the Inspector with the one found on this object or a
        // parent.
        scrollView = GetComponentInParent<UIScrollView>();
    }

    public void StartRotary()
    {
        // Get All the entries and name sort them
        allEntries = new List<Transform>();
        var menuCanvases = centerChild.GetComponentsInChildren<MenuCanvas>();
        foreach (var menu in menuCanvases)
        {
            allEntries.Add(menu.gameObject.transform);
        }

        allEntries.Sort( (Transform x, Transform y) => { return x.gameObject.name.CompareTo(y.gameObject.name); });
        // The single-entry check counts the direct children of the centering object, not the
        // MenuCanvas entries collected above.
        entryCount = centerChild.transform.childCount;
        if (entryCount <= 1)
        {
            if (scrollView != null)
            {
                // Custom movement with a zero vector leaves the view with no axis to drag along.
                scrollView.movement = UIScrollView.Movement.Custom;
                scrollView.customMovement = Vector2.zero;
            }
            return;
        }
        // The stored handle blocks a second coroutine; it is cleared in OnManualDrag, so a later
        // StartRotary can restart the cycle.
        if (rotaryRoutine == null)
        {
            rotaryRoutine = StartCoroutine(Rotary());
        }
    }

    IEnumerator Rotary()
    {
        // Wait a frame first
        yield return null;
        currentTransform = centerChild.centeredObject.transform;
        centerChild.onCenter += OnManualDrag;
        while (true)
        {
            yield return new WaitForSeconds(inBetweenTime);
            // IndexOf gives -1 when the current transform is not in the list, which the increment
            // turns into 0, the first entry.
            int index = allEntries.IndexOf(currentTransform);
            // Mathf.Repeat wraps the index: with 3 entries, index 2 becomes 3 and Repeat(3, 3)
            // returns 0.
            index = (int)Mathf.Repeat(++index, allEntries.Count);
            currentTransform = allEntries[index];
            centerChild.CenterOn(currentTransform);
        }
    }

    void OnManualDrag(GameObject go)
    {
        // currentTransform is updated before CenterOn, so a callback for the dial's own move
        // matches it and is ignored.
        if (go.transform != currentTransform)
        {
            StopCoroutine(rotaryRoutine);
            rotaryRoutine = null;
            centerChild.onCenter -= OnManualDrag;
        }
    }

    void OnDestroy()
    {
        // Unsubscribes in case the object is destroyed while the cycle is still hooked to
        // onCenter.
        centerChild.onCenter -= OnManualDrag;
    }
}

/*
 * Routes the Escape key to one registered back-button handler at a time. Create attaches a helper
 * to a GameObject and adds it to a static list kept sorted by priority, then creation order.
 * Process must be polled every frame, since GetKeyUp is true only in the frame of release. Notify
 * fires OnPress on the last enabled helper in the list, so the highest-priority, newest helper
 * wins. OnDestroy takes the helper out of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackButtonHelper : MonoBehaviour {
    
    private static BetterList<BackButtonHelper> activeBackButtons = new BetterList<BackButtonHelper>();
    private static int idGenerator = 0;
    
    public event Action OnPress;

    private int priority = 0;
    private int id = 0;

    /// <summary>
    /// An existing helper is returned unchanged, so a second Create with another priority has no
    /// effect.
    /// </summary>
    public static BackButtonHelper Create(GameObject go, int priority = 0) {
        BackButtonHelper backButtonHelper = go.GetComponent<BackButtonHelper>();
        
        if (backButtonHelper == null) {
            backButtonHelper = go.AddComponent<BackButtonHelper>();
            backButtonHelper.priority = priority;
            backButtonHelper.id = idGenerator++;
            
            activeBackButtons.Add(backButtonHelper);
            activeBackButtons.Sort(Compare);
        }
        
        return backButtonHelper;
    }
    
    public static void Process() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            Notify();
        }
    }

    public static void Notify() {
        var cnt = activeBackButtons.size;
        for (var i = cnt - 1; i >= 0; i--) {
            var backButton = activeBackButtons[i];
            // Find first enabled and notify
            // Buttons cannot be used on Disabled objects
            if (backButton.enabled) {
                if (backButton.OnPress != null) {
                    backButton.OnPress();
                }
                // The loop stops at the first enabled helper even when it has no handlers, so the
                // press never reaches a lower one.
                break;
            }
        }
    }
    
    private static int Compare(BackButtonHelper a, BackButtonHelper b) {
        var compare = a.priority.CompareTo(b.priority);
        if (compare != 0) return compare;
        return a.id.CompareTo(b.id);
    }

    public void LinkButton(ClickListener cl, GameObject go) {
        // Each call adds another handler, so linking twice fakes two clicks per press.
        OnPress += () => {
            cl.FakeClick(go);
        };
    }

    void OnDestroy() {
        activeBackButtons.Remove(this);
    }
}

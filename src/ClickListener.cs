/*
 * Collects click notifications from NGUI objects into a first-in-first-out queue so coroutines can
 * wait for the next click and then read which object was pressed. Plain GameObjects are hooked
 * through UIEventListener.onClick, UIButtons through their onClick delegate list and UIToggles
 * through onChange. All three routes end in OnClickInternal, which enqueues the object and raises
 * OnClick. A pending back-button press becomes a queued click on backButtonTarget whenever
 * WaitForClick or MoveNext polls. Waiting never dequeues, so callers read the result with Peek or
 * Pop and discard leftovers with PopAll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickListener : IEnumerator
{
	/// <summary>
	/// Clicks wait here in arrival order until Pop or PopAll. The three lists below record what is
	/// subscribed, so Detach and DetachAll unhook exactly those subscriptions.
	/// </summary>
	private Queue<GameObject> clickEvents = new Queue<GameObject>();
	private BetterList<UIButton> buttonList = new BetterList<UIButton>();
	private BetterList<UIToggle> toggleList = new BetterList<UIToggle>();
	private BetterList<GameObject> gameObjects = new BetterList<GameObject>();

	public GameObject backButtonTarget;
	/// <summary>
	/// Starts as an empty delegate so OnClickInternal can invoke it without a null check.
	/// </summary>
	public Action OnClick = delegate {};

    public ClickListener()
    {
    }

    public void Attach(GameObject go)
    {
        if (NullReferencedObject(go)) return;
        // The Contains check keeps an object from being subscribed twice, which would queue two
        // entries per click.
        if (!gameObjects.Contains(go)) {
            UIEventListener.Get(go).onClick += OnClickInternal;
            gameObjects.Add(go);
        }
    }

    public void Detach(GameObject go)
    {
        // Remove returns false for objects that were never attached, so only real subscriptions
        // are removed.
        if (gameObjects.Remove(go)) {
            UIEventListener.Get(go).onClick -= OnClickInternal;
        }
    }

    private void DetachAllGameObjects()
    {
        foreach (GameObject go in gameObjects) {
            UIEventListener.Get(go).onClick -= OnClickInternal;
        }
        gameObjects.Clear();
    }

    public void Attach(UIButton b)
    {
        if (NullReferencedObject(b)) return;
        if (!buttonList.Contains(b)) {
            EventDelegate.Add(b.onClick, OnClickButton);
            buttonList.Add(b);
        }
    }

    public void Detach(UIButton b)
    {
        if (buttonList.Remove(b)) {
            EventDelegate.Remove(b.onClick, OnClickButton);
        }
    }

    private void DetachAllButtons()
    {
        foreach (UIButton b in buttonList) {
            EventDelegate.Remove(b.onClick, OnClickButton);
        }
        buttonList.Clear();
    }

    private void OnClickButton()
    {
        // UIButton.current names the button whose onClick is running, which lets one shared
        // handler serve every attached button.
        OnClickInternal(UIButton.current.gameObject);
    }

    public void Attach(UIToggle t)
    {
        if (NullReferencedObject(t)) return;
        if (!toggleList.Contains(t)) {
            toggleList.Add(t);
            // Subscribed to onChange, so every change notification of the toggle queues its
            // object, not only a user click.
            EventDelegate.Add(t.onChange, OnChangeToggle);
        }
    }

    public void Detach(UIToggle t)
    {
        if (toggleList.Remove(t)) {
            EventDelegate.Remove(t.onChange, OnChangeToggle);
        }
    }

    private void DetachAllToggles()
    {
        foreach (UIToggle t in toggleList) {
            EventDelegate.Remove(t.onChange, OnChangeToggle);
        }
        toggleList.Clear();
    }

    private void OnChangeToggle()
    {
        OnClickInternal(UIToggle.current.gameObject);
    }

    public void DetachAll()
    {
        DetachAllGameObjects();
        DetachAllButtons();
        DetachAllToggles();
    }

    public void Append(ClickListener clickListener)
    {
        if (clickListener == null) {
            return;
        }

        // Subscriptions are copied, not moved. The source keeps its own handlers, so a later click
        // is queued in both listeners. Entries already attached here are skipped.
        foreach (GameObject go in clickListener.gameObjects) {
            this.Attach(go);
        }

        foreach (UIButton b in clickListener.buttonList) {
            this.Attach(b);
        }

        foreach (UIToggle t in clickListener.toggleList) {
            this.Attach(t);
        }
    }

	public IEnumerator WaitForClick()
	{
		// Polls once per frame and ends as soon as the queue holds anything, including entries
		// queued before the call.
		while (true) {
            CheckBackButton();

            if (clickEvents.Count > 0) {
				break;
			} else {
				yield return null;
			}
		}
	}

    public bool IsEmpty()
    {
        return clickEvents.Count == 0;
    }

    //@Note: MoveNext() is necessary so that you can use 'yield return this;' instead of 'yield return StartCoroutine(this);' for flattening.
    #region IEnumerator
    public bool MoveNext()
    {
        CheckBackButton();

        // Returning true keeps a coroutine that yielded this object waiting. It resumes on the
        // first frame the queue is non-empty.
        return clickEvents.Count == 0;
    }

    public void Reset()
    {
        throw new NotSupportedException();
    }

    public object Current
    {
        get { return null; }
    }
    #endregion IEnumerator

    public void FakeClick(GameObject go)
	{
		OnClickInternal(go);
	}

	void OnClickInternal(GameObject go)
	{
		clickEvents.Enqueue(go);
        OnClick();
    }

	void CheckBackButton()
	{
		// With no backButtonTarget set, BackButtonPressed is not called and nothing is queued.
		if (backButtonTarget != null && NavigationButtonHelper.IsBackButtonPressed) {
			NavigationButtonHelper.BackButtonPressed();
			clickEvents.Enqueue(backButtonTarget);
		}
	}

	public GameObject Peek()
	{
		// Queue.Peek and Dequeue throw InvalidOperationException on an empty queue, so check
		// IsEmpty first.
		return clickEvents.Peek();
	}

	public GameObject Pop()
	{
		return clickEvents.Dequeue();
	}

	public void PopAll()
	{
		clickEvents.Clear();
	}

	public void EnableAllButtons(bool enabled)
	{
		foreach (GameObject go in gameObjects) {
			// A plain GameObject may lack a UIButton. GetComponent then returns null and
			// SetButtonEnabled skips it.
			SetButtonEnabled(go.GetComponent<UIButton>(), enabled);
		}

		foreach (UIButton button in buttonList) {
			SetButtonEnabled(button, enabled);
		}

		foreach (UIToggle t in toggleList) {
			// Toggles are switched by enabling or disabling the whole component rather than
			// through isEnabled.
			if (t.enabled != enabled)
			{
				t.enabled = enabled;
			}
		}
	}

	static void SetButtonEnabled(UIButton b, bool enabled)
	{
		if (b != null && b.isEnabled != enabled) {
			b.isEnabled = enabled;
		}
	}

	public void EnableAllColliders(bool enabled)
	{
		foreach (GameObject go in gameObjects) {
			SetColliderEnabled(go.collider, enabled);
		}

		foreach (UIButton button in buttonList) {
			SetColliderEnabled(button.collider, enabled);
		}

		foreach (UIToggle t in toggleList) {
			SetColliderEnabled(t.collider, enabled);
		}
	}

	static void SetColliderEnabled(Collider c, bool enabled)
	{
		if (c != null && c.enabled != enabled) {
			c.enabled = enabled;
		}
	}

	public void EnableButtonsInList(List<UIButton> buttons, bool enabled)
	{
		foreach (UIButton b in buttons) {
			if (b.isEnabled != enabled) {
				b.isEnabled = enabled;
			}
		}
	}

    private bool NullReferencedObject(UnityEngine.Object o)
    {
        // Unity's overloaded == also treats destroyed objects as null, so references to destroyed
        // objects are rejected with the same warning.
        if (o == null) {
            Debug.LogWarning("Broken Reference");
            return true;
        }
        return false;
    }
}

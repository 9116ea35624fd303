/*
 * Forwards NGUI press, drag and scroll events to a UIScrollView, but passes a drag on only when
 * its larger axis matches this component's direction. Several of these components can sit on one
 * GameObject, one per direction. A drag accepted by one of them can set the locked flag on the
 * others, and OnPress clears every flag on release so the next gesture starts unlocked.
 */
using UnityEngine;

public class DirectionalDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
    public Direction direction;
    public enum Direction
    {
        Horizontal,
        Vertical
    };

    protected bool locked;

    /// <summary>
    /// Unlocking on release happens before the press is forwarded; the scroll view still receives
    /// both the press and the release.
    /// </summary>
    protected void OnPress (bool pressed)
    {
        if (!pressed)
        {
            var scrollViewsOnObject = gameObject.GetComponents<DirectionalDragScrollView>();
            foreach (DirectionalDragScrollView ddsv in scrollViewsOnObject)
            {
                ddsv.locked = false;
            }
        }

        if (scrollView != null && enabled && NGUITools.GetActive(gameObject))
        {
            scrollView.Press(pressed);
        }
    }

    protected void OnDrag (Vector2 delta)
    {
        if (locked)
        {
            // already dragging in another direction
            return;
        }
        float absDeltaX = Mathf.Abs(delta.x);
        float absDeltaY = Mathf.Abs(delta.y);

        // this directional drag is locked if the delta has a significant component in a different direction (say 50% for this quick test)
        // so we are calculating that here
        bool deltaIsInDirectionalDragDirection = ((absDeltaX >= absDeltaY) && (direction == Direction.Horizontal))
            ||
             ((absDeltaY >= absDeltaX) && (direction == Direction.Vertical));
        // Equal magnitudes count for both directions, so an exactly diagonal delta passes the
        // check in either component.
        if (deltaIsInDirectionalDragDirection)
        {
            if (scrollView != null && NGUITools.GetActive(this))
            {
                // A component of the other direction is locked only when this component's own
                // scroll view can actually move along this direction. Components with the same
                // direction, including this one, are unlocked.
                var scrollViewsOnObject = gameObject.GetComponents<DirectionalDragScrollView>();
                foreach (DirectionalDragScrollView ddsv in scrollViewsOnObject)
                {
                    if (ddsv.direction != direction)
                    {
                        if (ddsv.direction == Direction.Horizontal)
                        {
                            ddsv.locked = ScrollViewCanDrag(Direction.Vertical);
                        }
                        else
                        {
                            ddsv.locked = ScrollViewCanDrag(Direction.Horizontal);
                        }
                    }
                    else
                    {
                        ddsv.locked = false;
                    }
                }
                scrollView.Drag();
            }
        }
    }

    protected void OnScroll(float delta)
    {
        if (scrollView != null && NGUITools.GetActive(this))
        {
            scrollView.Scroll(delta);
        }
    }

    /// <summary>
    /// True when the scroll view allows movement along the axis and the content bounds are larger
    /// than the panel in that axis.
    /// </summary>
    protected bool ScrollViewCanDrag(Direction direction)
    {
        if (direction == Direction.Horizontal)
        {
            if (scrollView.canMoveHorizontally == false)
            {
                return false;
            }
            return scrollView.bounds.size.x > scrollView.panel.width;
        }
        else if (direction == Direction.Vertical)
        {
            if (scrollView.canMoveVertically == false)
            {
                return false;
            }
            return scrollView.bounds.size.y > scrollView.panel.height;
        }
        return false;
    }
}

using System;
using UnityEngine;

/// <summary>
/// Handles initial setup and conversions between local, zone and screen positions.
/// Provides touch input, and notifies subscribers with the location of taps.
/// </summary>
public class StrikeZonePanel : BasePanel
{
    public Transform zoneTransform;
    public Transform crosshair;
    public UISprite crosshairSprite;
    public UISprite crosshairFingerZone;
    public AimCursor aimCursor;
    public UISprite strikeDot;
    public UISprite ballDot;
    public UISprite hitDot;
    public UIWidget pitchInfoWidget;
    public UILabel pitchTypeLabel;
    public UILabel pitchSpeedLabel;

    public Color defaultCrosshairColor;
    public Color contactCrosshairColor;

    public event Action<TapResult> OnSwing = _ => { };

    private ICrosshairBehavior crosshairBehavior;

    private Camera viewCamera;

    /// <summary>
    /// Strike zone rect in screen coordinates, and in world coordinates.
    /// </summary>
    public Rect strikeZoneScreenRect
    {
        get
        {
            return GetStrikeZoneScreenRect();
        }
    }
    public Rect strikeZoneWorldRect = new Rect();

    public static StrikeZonePanel Create()
    {
        return PanelHelper.Create<StrikeZonePanel>("StrikeZonePanel", UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public Vector3 GetScreenPos(float x, float y)
    {
        // x and y are in zone space, where (0,0) and (1,1) are opposite corners of the zone.
        return viewCamera.WorldToScreenPoint(zoneTransform.TransformPoint(x, y, 0));
    }

    public void UpdateCrosshairForContactValidity(bool validContact)
    {
        crosshairSprite.color = validContact ? contactCrosshairColor : defaultCrosshairColor;
    }

    /// <summary>
    /// Also updates once immediately, so the crosshair state is correct before the next Update.
    /// </summary>
    public void BeginPitch(ICrosshairBehavior crosshairBehavior)
    {
        this.crosshairBehavior = crosshairBehavior;
        UpdateCrosshair();
    }

    /// <summary>
    /// Clearing the behavior stops both Update and OnPress from acting until the next pitch.
    /// </summary>
    public void EndPitch()
    {
        this.crosshairBehavior = null;
        crosshair.gameObject.SetActive(false);
    }

    public void ShowStrike(Vector2 zonePos)
    {
        ShowDot(strikeDot, zonePos);
    }

    public void ShowBall(Vector2 zonePos)
    {
        ShowDot(ballDot, zonePos);
    }

    public void ShowHit(Vector2 zonePos)
    {
        ShowDot(hitDot, zonePos);
    }

    private void ShowDot(UISprite dot, Vector2 zonePos)
    {
        dot.transform.localPosition = ZoneToLocalPos(zonePos);
        dot.gameObject.SetActive(true);
    }

    void Awake()
    {
        viewCamera = NGUITools.FindCameraForLayer(gameObject.layer);
    }

    void Update()
    {
        UpdateCrosshair();
    }

    private void UpdateCrosshair()
    {
        if (crosshairBehavior != null)
        {
            var crosshairParams = crosshairBehavior.GetParams();
            crosshair.gameObject.SetActive(crosshairParams.isActive);
            crosshair.localPosition = crosshairParams.position;
            crosshairFingerZone.color = crosshairParams.color;
            crosshairFingerZone.transform.localScale = Vector3.one * crosshairParams.radius;
        }
    }

    /// <summary>
    /// Taps outside a pitch are ignored; a tap during a pitch is turned into panel-local space
    /// before the behavior judges it.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if (isPressed && crosshairBehavior != null)
        {
            OnSwing(crosshairBehavior.GetTapResult(ScreenToLocalPos(UICamera.currentTouch.pos)));
        }
    }

    // Convert a normalized zone position to a local position within the panel.
    public Vector3 ZoneToLocalPos(Vector2 normPos)
    {
        return transform.InverseTransformPoint(zoneTransform.TransformPoint(normPos.x, normPos.y, 0));
    }

    // Convert a local position within the panel to a normalized zone position.
    public Vector2 LocalToZonePos(Vector3 localPos)
    {
        return zoneTransform.InverseTransformPoint(transform.TransformPoint(localPos));
    }

    // Convert a local position within the panel to a screen position.
    private Vector3 LocalToScreenPos(Vector3 localPos)
    {
        return viewCamera.WorldToScreenPoint(transform.TransformPoint(localPos));
    }

    // Convert a screen position to a local position within the panel.
    private Vector3 ScreenToLocalPos(Vector3 screenPos)
    {
        return transform.InverseTransformPoint(viewCamera.ScreenToWorldPoint(screenPos));
    }

    // Determine the onscreen size and coordinates of the strike zone box.
    private Rect GetStrikeZoneScreenRect()
    {
        // The zone corners (0,0,0) and (1,1,1) are projected to the screen; MinMaxRect assumes
        // that a is the lower-left corner.
        var a = viewCamera.WorldToScreenPoint(zoneTransform.TransformPoint(Vector3.zero));
        var b = viewCamera.WorldToScreenPoint(zoneTransform.TransformPoint(Vector3.one));
        return Rect.MinMaxRect(a.x, a.y, b.x, b.y);
    }

    public interface ICrosshairBehavior
    {
        TapResult GetTapResult(Vector3 localPosition);
        CrosshairParams GetParams();
    }

    public struct CrosshairParams
    {
        public bool isActive;
        public Vector3 position;
        public Color color;
        public float radius;
    }

    // TapResults notify callers of how a swing performed, at the same time as
    // determining how the crosshair will update and whether another phase will happen.
    public struct TapResult
    {
        public bool isContact;
        public float contactParam;
        public float missTime;
        public float missDistance;
    }

    /// <summary>
    /// The crosshair fades in and optionally moves during earlyTime, then sits at endPosition
    /// during contactTime; outside both windows it is inactive.
    /// </summary>
    public class ExampleCrosshairBehavior : ICrosshairBehavior
    {
        public Vector3 beginPosition;
        public Vector3 endPosition;

        public Range earlyTime;
        public Range earlyRadius;
        public Color earlyColor;

        public Range contactTime;
        public Color contactColor;
        public Range contactRadius;
        public Range contactTouchRadius;

        public bool shrinkTarget;
        public bool moveTarget;

        public TapResult GetTapResult(Vector3 localPosition)
        {
            // Contact needs the tap inside the contact window and within a touch radius that is
            // interpolated over that window.
            var contactTimeParam = contactTime.InverseLerp(Time.time);
            var contactTouchRadius = this.contactTouchRadius.Lerp(contactTimeParam);
            var contactRadial = (localPosition - endPosition).magnitude;
            var isContact = contactTime.Contains(Time.time) && contactRadial <= contactTouchRadius;

            // Set up this data structure with enough information about the swing
            // for callers of OnSwing() to know what happened.
            var tapResult = new TapResult();
            tapResult.isContact = isContact;
            if (isContact)
            {
                tapResult.contactParam = contactTimeParam;
            }
            else
            {
                // On a miss, missTime is how far the tap fell outside the window and missDistance
                // how far it was outside the radius, floored at 0. For example, a radial distance
                // of 30 with a radius of 20 gives 10.
                tapResult.missTime = contactTime.Distance(Time.time);
                tapResult.missDistance = Mathf.Max(0, contactRadial - contactTouchRadius);
            }

            return tapResult;
        }

        public CrosshairParams GetParams()
        {
            var opts = new CrosshairParams();

            // earlyTime is checked first, so where the two windows overlap the early look wins.
            if (earlyTime.Contains(Time.time))
            {
                var earlyParam = earlyTime.InverseLerp(Time.time);
                opts.isActive = true;
                opts.position = moveTarget ? Vector3.Lerp(beginPosition, endPosition, earlyParam) : endPosition;
                opts.color = earlyColor;
                // Alpha rises with progress through the early window: at the halfway point it is
                // half of earlyColor's alpha.
                opts.color.a *= earlyParam;
                opts.radius = shrinkTarget ? earlyRadius.Lerp(earlyParam) : earlyRadius.max;
            }
            else if (contactTime.Contains(Time.time))
            {
                var contactParam = contactTime.InverseLerp(Time.time);
                opts.isActive = true;
                opts.position = endPosition;
                opts.color = contactColor;
                opts.radius = shrinkTarget ? contactRadius.Lerp(contactParam) : contactRadius.max;
            }

            return opts;
        }
    }
}

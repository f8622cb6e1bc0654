using UnityEngine;
using DG.Tweening;

public static class CameraSystem
{
    /// <summary>
    /// Every position set here forces z to this value, so moving in x and y never changes depth.
    /// </summary>
    public const float CAMERA_Z_POSITION = -50;
    public static void ApplyScreenshake(Camera camera, ScreenshakeSetting screenshake)
    {
        // The last two arguments to DOShakePosition turn snapping off and fade-out on.
        camera.transform.DOShakePosition(
            screenshake.Duration,
            screenshake.Strength,
            screenshake.Vibrato,
            screenshake.Randomness,
            false,
            true);
    }

    /// <summary>
    /// Gets the current positon and view size of a camera. The perspective is not changed by this system.
    /// </summary>
    public static CameraPosition GetCameraPosition(Camera camera)
    {
        CameraPosition position = new CameraPosition()
        {
            Position = camera.transform.position,
            OrthograpicSize = camera.orthographicSize,
        };

        return position;
    }

    /// <summary>
    /// Sets the current position and veww size of a camera. The perspective is not changed by this system.
    /// </summary>
    public static void SetCameraPosition(Camera camera, CameraPosition position)
    {
        // The stored z is ignored and replaced by the fixed camera depth.
        Vector3 pos = position.Position;
        pos.z = CAMERA_Z_POSITION;
        camera.transform.position = pos;
        camera.orthographicSize = position.OrthograpicSize;
    }

    /// <summary>
    /// Moves the camera in a smooth fasion, keeping all the target in view.
    /// </summary>
    public static void SmoothMove(CameraTargetList targets, Camera camera, CameraSetting setting, ref CameraVelocity velocity)
    {
        // Create a bound that encapsulates the target
        // Currently the AABB enclosing of OOB enclosing is used.
        Bounds enclosingBounds = new Bounds();
        // With no targets the bounds stay at the origin with zero size.
        for (int i = 0; i < targets.Count; i++)
        {
            CameraTarget target = targets.CameraTargets[i];
            Vector2 rootPosition = (Vector2)target.Root.position + target.RootOffset;
            Bounds bounds = new Bounds(rootPosition, target.BoundSize);

            if (i == 0)
                enclosingBounds = bounds;
            else
                enclosingBounds.Encapsulate(bounds);
        }
        // Clamp the max bounds
        ClampBound(ref enclosingBounds, setting.MaxBounds);

        // The minimum bound
        Bounds minBoundIndicator = new Bounds(enclosingBounds.center, setting.MinBoundSize);

        // Resize and move the bound to be in minbounds
        MoveBound(ref minBoundIndicator, setting.MaxBounds);
        // Clamping comes first and the minimum box is shifted inside MaxBounds before it is
        // merged, so the merged box stays inside MaxBounds.
        enclosingBounds.Encapsulate(minBoundIndicator);

        // NOTE: Enclosing bound is now still inside maxBouds, but might be of wron aspect ratio

        Vector3 position = enclosingBounds.center;
        position.z = CAMERA_Z_POSITION;

        float width = enclosingBounds.extents.x * 2;
        // On a 1920x1080 screen (aspect 1.78), a box 20 wide and 8 tall needs height 11.25. The
        // orthographic size is half of that, 5.625, which shows the full 20 units of width.
        float height = enclosingBounds.extents.y * 2;

        // The aspect of the coam screen and bound
        float coamAspect = Screen.width / (float)Screen.height;

        // The heiht of the camere verticaly and horizontally, found by diving world space widt with screen pixels widt or height respectivly
        float verticalCmearHeight = width / coamAspect;

        // Find max height of screen
        float halfHeight = Mathf.Max(verticalCmearHeight, height) / 2f;

        // Create new bounds from camere aspect ratio
        Bounds newCameraBounds = new Bounds(position, new Vector3(coamAspect * halfHeight, halfHeight) * 2f);

        // Compare bound with max bounds and adjust if outside
        MoveBound(ref newCameraBounds, setting.MaxBounds);

        // Set the woorld position
        position = newCameraBounds.center;

        // Lerp the position camera
        camera.transform.position =
            Vector3.SmoothDamp(
                camera.transform.position,
                position,
                ref velocity.PositionVelocity,
                setting.smoothness);

        // Lerp the orthographic size of camera
        camera.orthographicSize =
            Mathf.SmoothDamp(
                camera.orthographicSize,
                halfHeight,
                ref velocity.OrthographicVelocity,
                setting.smoothness);
    }

    public static void UpdateBackgrounds(Camera camera, CameraPosition defaultCameraPosition, LevelBackgroundList backgrounds)
    {
        // Parallax: a camera shift of 10 with Speed 0.5 moves that background 5. z is zeroed so
        // backgrounds keep their depth.
        Vector3 deltaCameraPosition = camera.transform.position - defaultCameraPosition.Position;
        deltaCameraPosition.z = 0;
        for (int i = 0; i < backgrounds.Count; i++)
        {
            LevelBackground background = backgrounds.LevelBackgrounds[i];
            // Speeds near 1 are skipped and left where they are.
            if (background.Speed > 0.99f)
                continue;
            background.Target.position = background.StartPosition + deltaCameraPosition * background.Speed;
        }
    }

    /// <summary>
    /// Cuts the box down to the clamp region in x and y, shrinking it; z is untouched.
    /// </summary>
    private static void ClampBound(ref Bounds bounds, Bounds clamp)
    {
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;

        if (min.x < clamp.min.x)
            min.x = clamp.min.x;
        if (min.y < clamp.min.y)
            min.y = clamp.min.y;

        if (max.x > clamp.max.x)
            max.x = clamp.max.x;
        if (max.y > clamp.max.y)
            max.y = clamp.max.y;

        bounds.SetMinMax(min, max);
    }

    /// <summary>
    /// Shifts without resizing. The max side is checked last, so a box wider than inclosing ends up
    /// aligned to its max edges.
    /// </summary>
    private static void MoveBound(ref Bounds bounds, Bounds inclosing)
    {
        Vector3 center = bounds.center;

        // Move to origin
        {
            if (bounds.min.x < inclosing.min.x)
                center.x += inclosing.min.x - bounds.min.x;
            if (bounds.min.y < inclosing.min.y)
                center.y += inclosing.min.y - bounds.min.y;
        }

        // Move away from origin
        {
            if (bounds.max.x > inclosing.max.x)
                center.x += inclosing.max.x - bounds.max.x;
            if (bounds.max.y > inclosing.max.y)
                center.y += inclosing.max.y - bounds.max.y;
        }

        bounds.center = center;
    }
}

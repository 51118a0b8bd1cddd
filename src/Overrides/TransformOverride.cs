/*
 * Copies selected axes of this object's position, rotation and scale onto the matched object,
 * keeping the matched object's own value on unchecked axes. Each of the three parts runs only when
 * at least one of its axis flags is set. Position and rotation use local or world space depending
 * on their flag. Scale uses local scale or a world-scale approximation. The method always reports
 * success.
 */
using UnityEngine;

namespace DLAsset.Overrides;

public class TransformOverride : AssetOverrideBase
{
    [Header("Override position")]
    public bool overridePositionX;
    public bool overridePositionY;
    public bool overridePositionZ;
    /// <summary>
    /// With local space, values are compared relative to each object's parent. This fits when the
    /// override object sits at the same place under overrideObject as the target does under the
    /// copy's root.
    /// </summary>
    public bool localPosition;
    
    [Header("Override rotation")]
    public bool overrideRotationX;
    public bool overrideRotationY;
    public bool overrideRotationZ;
    public bool localRotation;

    [Header("Override scale")]
    public bool overrideScaleX;
    public bool overrideScaleY;
    public bool overrideScaleZ;
    [Tooltip("warning: global scale is a hack and is lossy")]
    public bool globalScale;

    protected override bool Override(GameObject original)
    {
        // Position
        if (overridePositionX || overridePositionY || overridePositionZ)
        {
            if (localPosition)
            {
                var originalPosition = original.transform.localPosition;
                var overridePosition = this.transform.localPosition;
                // Example: override (1,2,3), original (4,5,6), with only X and Z set, gives
                // (1,5,3).
                original.transform.localPosition =
                    new(overridePositionX ? overridePosition.x : originalPosition.x,
                        overridePositionY ? overridePosition.y : originalPosition.y,
                        overridePositionZ ? overridePosition.z : originalPosition.z);
            }
            else
            {
                var originalPosition = original.transform.position;
                // World mode reads this object's world position, so overrideObject's own placement
                // in the scene affects the result.
                var overridePosition = this.transform.position;
                original.transform.position =
                    new(overridePositionX ? overridePosition.x : originalPosition.x,
                        overridePositionY ? overridePosition.y : originalPosition.y,
                        overridePositionZ ? overridePosition.z : originalPosition.z);
            }
        }

        // Rotation
        if (overrideRotationX || overrideRotationY || overrideRotationZ)
        {
            if (localRotation)
            {
                // Axes are mixed as Euler angles, which eulerAngles reports in the 0–360 range.
                // For example, original (30,0,0) with override (0,90,0) and only Y set gives
                // Euler(30,90,0). That orientation need not match either of the two rotations.
                var originalRotation = original.transform.localRotation.eulerAngles;
                var overrideRotation = this.transform.localRotation.eulerAngles;
                original.transform.localRotation = Quaternion.Euler(
                    new(overrideRotationX ? overrideRotation.x : originalRotation.x,
                        overrideRotationY ? overrideRotation.y : originalRotation.y,
                        overrideRotationZ ? overrideRotation.z : originalRotation.z));
            }
            else
            {
                var originalRotation = original.transform.rotation.eulerAngles;
                var overrideRotation = this.transform.rotation.eulerAngles;
                original.transform.rotation = Quaternion.Euler(
                    new(overrideRotationX ? overrideRotation.x : originalRotation.x,
                        overrideRotationY ? overrideRotation.y : originalRotation.y,
                        overrideRotationZ ? overrideRotation.z : originalRotation.z));
            }
        }

        // Scale
        if (overrideScaleX || overrideScaleY || overrideScaleZ)
        {
            if (!globalScale)
            {
                var originalScale = original.transform.localScale;
                var overrideScale = this.transform.localScale;
                // Example: override scale (2,2,2), original (1,3,1), with only Y set, gives
                // (1,2,1).
                original.transform.localScale =
                    new(overrideScaleX ? overrideScale.x : originalScale.x,
                        overrideScaleY ? overrideScale.y : originalScale.y,
                        overrideScaleZ ? overrideScale.z : originalScale.z);
            }
            else
            {
                // Unchecked axes keep the original's world scale. Checked axes use this object's
                // local scale as the wanted world scale. The result can drift under rotated or
                // non-uniformly scaled parents, because lossyScale cannot represent skew.
                var originalScale = original.transform.lossyScale;
                var overrideScale = this.transform.localScale;
                original.transform.SetGlobalScale(
                    new(overrideScaleX ? overrideScale.x : originalScale.x,
                        overrideScaleY ? overrideScale.y : originalScale.y,
                        overrideScaleZ ? overrideScale.z : originalScale.z));
            }
        }

        return true;
    }
}

/*
 * Maps attach points to child transforms found by name, with the set of points chosen by character
 * type. SetupFromCharType must run before any lookup, because it creates the dictionary. Looking
 * up a point that is not mapped falls back to this object's own transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelAttachPoints : MonoBehaviour
{
  /// <summary>
  /// The order here fixes the order of GetAllWeaponAttachPoints' result.
  /// </summary>
  private static AttachPoint[] WeaponAttachPoints = new AttachPoint[3]
  {
    AttachPoint.Weapon,
    AttachPoint.Weapon2,
    AttachPoint.Weapon3
  };
  private Dictionary<AttachPoint, Transform> attachPoints;

  public AttachPoint[] GetAllWeaponAttachPoints()
  {
    List<AttachPoint> attachPointList = new List<AttachPoint>();
    foreach (AttachPoint attachPoint in ModelAttachPoints.WeaponAttachPoints)
    {
      if (this.attachPoints.ContainsKey(attachPoint))
        attachPointList.Add(attachPoint);
    }
    return attachPointList.ToArray();
  }

  public void SetupFromCharType(CharType charType)
  {
    // Replaces any previous mapping, so calling again with another type drops the earlier points.
    this.attachPoints = new Dictionary<AttachPoint, Transform>();
    switch (charType)
    {
      case CharType.Wizard:
        this.attachPoints[AttachPoint.Weapon] = Hierarchy.FindChildTransformByName(this.transform, "ParticlePoint1");
        this.attachPoints[AttachPoint.Weapon2] = Hierarchy.FindChildTransformByName(this.transform, "ParticlePoint2");
        this.attachPoints[AttachPoint.Weapon3] = Hierarchy.FindChildTransformByName(this.transform, "ParticlePoint3");
        break;
      case CharType.Melee:
        this.attachPoints[AttachPoint.Weapon] = Hierarchy.FindChildTransformByName(this.transform, "ParticlePoint");
        this.attachPoints[AttachPoint.WeaponBase] = Hierarchy.FindChildTransformByName(this.transform, "ParticlePoint001");
        break;
      default:
        this.attachPoints[AttachPoint.Weapon] = Hierarchy.FindChildTransformByName(this.transform, "ParticlePoint");
        break;
    }
  }

  public Vector3 GetPosition(AttachPoint attachPoint)
  {
    Transform transform;
    return this.attachPoints.TryGetValue(attachPoint, out transform) ? transform.position : this.transform.position;
  }

  public Transform GetTransform(AttachPoint attachPoint)
  {
    Transform transform;
    return this.attachPoints.TryGetValue(attachPoint, out transform) ? transform : this.transform;
  }
}

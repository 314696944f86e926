/*
 * Positions and tints a character model. Setup parents this container, instantiates the model
 * prefab under it, optionally adds a pooled shadow and creates the ModelColor. SetVirtualZ maps a
 * depth value onto local z and a small y offset, and ForceVirtualZ can pin z while y still follows
 * the depth. BaseUpdate must run every frame for the hit tint, which fades from red to white over
 * 0.3 seconds.
 */
using UnityEngine;

public class ModelContainer : MonoBehaviour
{
  public const float minZ = -7f;
  public const float maxZ = 7f;
  private const float minY = -0.10000001f;
  private const float maxY = 0.2f;
  protected CharShadow shadowObject;
  [HideInInspector]
  public float groundY;
  [HideInInspector]
  public float baseShadowScale;
  private bool invertModel = true;
  private ModelColor modelColor;
  private MeshFilter[] meshes;
  private bool tintOnHit;
  private float hitCurTime;
  private bool isZForced;
  private float forcedZ;
  private float virtualZ;
  private float _yOffset;

  public ModelColor ModelColor => this.modelColor;

  public bool InvertModel => this.invertModel;

  public virtual GameObject Setup(
    GameObject parent,
    GameObject modelPrefab,
    float baseShadowScale,
    bool invertModel = true,
    float yOffset = 0.0f)
  {
    this.baseShadowScale = baseShadowScale;
    this.invertModel = invertModel;
    this._yOffset = yOffset;
    this.transform.parent = parent.transform;
    this.transform.localPosition = Vector3.zero;
    GameObject modelInstance = Object.Instantiate((Object) modelPrefab) as GameObject;
    modelInstance.transform.parent = this.transform;
    // Copies the prefab's local transform after reparenting, so the model sits under the container
    // as it did in the prefab.
    modelInstance.transform.localPosition = modelPrefab.transform.localPosition;
    modelInstance.transform.localRotation = modelPrefab.transform.localRotation;
    modelInstance.transform.localScale = modelPrefab.transform.localScale;
    // When the scale is zero or less, no shadow is made, and IsVisibleByCamera then has no shadow
    // to check.
    if ((double) baseShadowScale > 0.0)
    {
      this.shadowObject = ObjectPool.instance.Create("CharShadow", Vector3.zero).GetComponent<CharShadow>();
      this.shadowObject.Init(this);
    }
    this.modelColor = new ModelColor(this.GetComponentsInChildren<MeshFilter>(), this.gameObject);
    return modelInstance;
  }

  public void BaseUpdate()
  {
    this.TintOnHit();
    this.modelColor.Update();
  }

  /// <summary>
  /// Visibility is judged by the shadow's renderer, so this needs a shadow that was created in
  /// Setup and not yet released.
  /// </summary>
  public bool IsVisibleByCamera() => ((Component) this.shadowObject).renderer.isVisible;

  public void NotifyWillBeDestroyed()
  {
    // Deactivates the shadow and drops the reference, so a second call does nothing.
    if ((Object) this.shadowObject != (Object) null)
    {
      ((Component) this.shadowObject).gameObject.active = false;
      this.shadowObject = (CharShadow) null;
    }
  }

  public virtual void SetVirtualZ(float virtualZ)
  {
    this.virtualZ = virtualZ;
    this.transform.localPosition = ModelContainer.GetVirtualZOffset(virtualZ);
    // groundY is read before _yOffset is added, so it tracks only the depth-based ground height.
    this.groundY = this.transform.localPosition.y;
    this.transform.localPosition += new Vector3(0.0f, this._yOffset);
    // A forced z overrides the depth on the z axis only; y still follows virtualZ.
    if (this.isZForced)
      this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.forcedZ);
    if (!((Object) this.GetComponent<BoxCollider>() != (Object) null))
      return;
    this.GetComponent<BoxCollider>().center = new Vector3(0.0f, 0.16f, 0.0f);
  }

  public static Vector3 GetVirtualZOffset(float virtualZ)
  {
    // The mapping is unclamped: virtualZ 0 gives z -7 and y about -0.1, 0.5 gives z 0 and y 0.05,
    // and 1.5 goes past the range to z 14.
    float z = MathS.LerpUnclamped(-7f, 7f, virtualZ);
    float y = MathS.LerpUnclamped(minY, maxY, virtualZ);
    return new Vector3(0.0f, y, z);
  }

  /// <summary>
  /// Inverse of the y mapping above; for example, y 0.05 gives 0.5.
  /// </summary>
  public static float GetVirtualZFromY(float y) => MathS.InverseLerpUnclamped(minY, maxY, y);

  public static Vector3 GetVirtualZOffsetForTrainingProjectile(CharType charType, float virtualZ)
  {
    Vector3 virtualZoffset;
    // Archers and cannoneers use fixed heights and other types use the depth-based height; z is
    // always set to zero.
    if (charType == CharType.Archer)
      virtualZoffset = new Vector3(0.0f, 0.24000001f, 0.0f);
    else if (charType == CharType.Cannoneer)
      virtualZoffset = new Vector3(0.0f, 0.19f, 0.0f);
    else
      virtualZoffset = ModelContainer.GetVirtualZOffset(virtualZ);
    virtualZoffset.z = 0.0f;
    return virtualZoffset;
  }

  public float VirtualZ => this.virtualZ;

  public void TintModel()
  {
    this.tintOnHit = true;
    this.hitCurTime = 0.0f;
  }

  private void TintOnHit()
  {
    if ((Object) this.gameObject != (Object) null && this.tintOnHit)
    {
      float tintDuration = 0.3f;
      // Halfway through, at 0.15 seconds, the color is (1, 0.5, 0.5).
      Color c = Color.Lerp(Color.red, Color.white, this.hitCurTime / tintDuration);
      // Once the duration has passed, white is sent one more time before the flag clears, so the
      // model ends untinted.
      if ((double) this.hitCurTime < (double) tintDuration)
        this.modelColor.TintOnHit(c);
      else
        this.modelColor.TintOnHit(Color.white);
      if ((double) this.hitCurTime < (double) tintDuration)
        this.hitCurTime += Time.deltaTime;
      else
        this.tintOnHit = false;
    }
    else
      this.tintOnHit = false;
  }

  public void ForceVirtualZ(float forcedVirtualZ)
  {
    this.isZForced = true;
    this.forcedZ = MathS.LerpUnclamped(-7f, 7f, forcedVirtualZ);
    // Reapplies the stored depth so the forced z takes effect at once; RemovedForcedVirtualZ does
    // the same to restore normal depth.
    this.SetVirtualZ(this.virtualZ);
  }

  public void RemovedForcedVirtualZ()
  {
    this.isZForced = false;
    this.SetVirtualZ(this.virtualZ);
  }
}

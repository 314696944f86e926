/*
 * Holds fixed, per-type camera offsets for heroes, for their inventory view and for pets. It uses
 * them to place a viewport or camera in front of a model. Types without an entry log an error and
 * get a zero offset, so the camera lands on the model's origin.
 */
using UnityEngine;

public static class CharCameraOffset
{
    public static Vector3 GetOffset(CharType hero)
    {
        switch (hero)
        {
            case CharType.Melee:
                return new Vector3(-0.02f, 0.23f, 0.0f);
            case CharType.Healer:
                return new Vector3(0.03f, 0.19f, 0.0f);
            case CharType.Archer:
                return new Vector3(-0.01f, 0.21f, 0.0f);
            case CharType.Summoner:
                return new Vector3(0.0f, 0.3f, 0.0f);
            case CharType.Pikeman:
                return new Vector3(-0.05f, 0.22f, 0.0f);
            case CharType.Mounted:
                return new Vector3(-0.02f, 0.41f, 0.0f);
            case CharType.Cannoneer:
                return new Vector3(-0.04f, 0.21f, 0.0f);
            case CharType.Wizard:
                return new Vector3(-0.01f, 0.29f, 0.0f);
            default:
                Debug.LogError("CharCameraOffset.GetOffset() does not specify offset for " + hero);
                return Vector3.zero;
        }
    }
    public static Vector3 GetInventoryCameraOffset(CharType hero)
    {
        switch(hero)
        {
            case CharType.Melee:
                return new Vector3(-0.05f, 0.2f, 0.0f);
            case CharType.Healer:
                return new Vector3(-0.02f, 0.19f, 0.0f);
             case CharType.Archer:
                return new Vector3(-0.01f, 0.21f, 0.0f);
            case CharType.Summoner:
                return new Vector3(-0.02f, 0.21f, 0.0f);
            case CharType.Pikeman:
                return new Vector3 (-0.05f, 0.22f, 0.0f);
            case CharType.Mounted:
                return new Vector3 (-0.1f, 0.28f, 0.0f);
            case CharType.Cannoneer:
                return new Vector3 (-0.04f, 0.21f, 0.0f);
            case CharType.Wizard:
                return new Vector3 (-0.03f, 0.21f, 0.0f);
            default:
                Debug.LogError ("CharCameraOffset.GetInventoryCameraOffset() does not specify offset for " + hero);
                return Vector3.zero;
        }
    }
    public static Vector3 GetOffset(PetType pet)
    {
        switch (pet)
        {
            case PetType.Armor:
                return new Vector3(0.05f, 0.11f, 0.0f);
            case PetType.Critical:
                return new Vector3(0.009f, 0.14f, 0.0f);
            case PetType.Damage:
                return new Vector3(0.03f, 0.12f, 0.0f);
            case PetType.Silver:
                return new Vector3(0.03f, 0.13f, 0.0f);
            case PetType.Hp:
                return new Vector3(0.0f, 0.15f, 0.0f);
            case PetType.Food:
                return new Vector3(0.0f, 0.17f, 0.0f);
            case PetType.Experience:
                return new Vector3(0.01f, 0.19f, 0.0f);
            case PetType.Poisony:
                return new Vector3(0.0f, 0.175f, 0.0f);
            case PetType.Fiery:
                return new Vector3(0.0f, 0.20f, 0.0f);
            case PetType.Stony:
                return new Vector3(0.06f, 0.17f, 0.0f);
            case PetType.Shocky:
                return new Vector3(0.0f, 0.20f, 0.0f);
            case PetType.Icy:
                return new Vector3(0.0f, 0.1f, 0.0f);
            default:
                Debug.LogError("CharCameraOffset.GetOffset() does not specify offset for " + pet);
                return Vector3.zero;
        }
    }


    /// <summary>
    /// A null model or a NotPlayerType character parks the viewport at x = 1000, away from the
    /// scene. Otherwise the position is the model's position plus the chosen offset, plus one unit
    /// toward negative z.
    /// </summary>
    public static void AimCameraAtCharacter(PositionToViewport ptv, GameObject model, CharType charType, CameraOffsetType type)
    {
        if (model == null || charType == CharType.NotPlayerType)
        {
            ptv.Position = new Vector3(1000.0f, 0.0f, 0.0f);
        }
        else
        {
            Vector3 desiredOffset;

            if (type == CameraOffsetType.TeamDisplay)
                desiredOffset = GetOffset(charType);
            else
                desiredOffset = GetInventoryCameraOffset(charType);

            Enlarge enlarge = null;
            float scale = (enlarge != null) ? enlarge.ratio : 1.0f;
                                                    
            Vector3 cameraPosition = model.transform.position + (desiredOffset * scale) + Vector3.back;
            ptv.Position = cameraPosition;
        }

        // The CameraSelection, if present, is told about the model even when it is null.
        CameraSelection cs = ptv.GetComponent<CameraSelection>();
        if (cs != null)
        {
            cs.SetCharacter(model);
        }

    }

    /// <summary>
    /// For example, an object at the origin with offset (0, 0.2, 0) puts the camera at (0, 0.2,
    /// -5).
    /// </summary>
    public static void AimCameraAtObject(Camera cam, GameObject obj, Vector3 offset)
    {
        cam.transform.position = obj.transform.position + offset + (5.0f) * Vector3.back;
    }
}

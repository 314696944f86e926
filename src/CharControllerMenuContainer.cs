/*
 * Spawns a model for each hero in a team and lines them up under a plane, remembering each model
 * and its slot position. Idle animations start looping one frame later. Callers can borrow a model
 * by type and later put it back in its saved slot with ReturnCharacter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharControllerMenuContainer : MonoBehaviour
{
    private Dictionary<CharType, GameObject> charTypeToModel;
    private Dictionary<CharType, Vector3> charTypeToPosition;
    
    public GameObject planeToPlaceCharacters;

    #region Initialization
    public void Init(CharType[] chars, bool sort = false)
    {
        charTypeToModel = new Dictionary<CharType, GameObject>();
        charTypeToPosition = new Dictionary<CharType, Vector3>();
        for (int i = 0; i < chars.Length; i++)
        {
            CharType c = chars[i];
            if (c == CharType.NotPlayerType) continue;

            GameObject hero = PrefabBankChar.Instance.CreateHeroModel(CacheTeamInfo.GetCharInformationForHero(c), PrefabBankChar.TextureLevel);
            
            hero.transform.parent = planeToPlaceCharacters.transform;
            // Positions come from the array index, so with 4 entries x is -2, -1, 0 and 1, and
            // skipped NotPlayerType entries leave empty slots.
            float localPosX = i - chars.Length * 0.5f;
            hero.transform.localPosition = new Vector3(localPosX, 0.1f, 0.0f);
            hero.transform.localRotation = Quaternion.Euler(0, 180, 0);
            hero.name = "Char " + c.ToString();

            charTypeToModel[c] = hero;
            charTypeToPosition[c] = hero.transform.localPosition;
            // Layers are set recursively so the whole model hierarchy is on the PlayerBody layer.
            Hierarchy.SetLayerRecursively(hero.gameObject, CollisionLayers.PlayerBody);
        }
        StartCoroutine(AnimateModels());
    }

    #endregion

    IEnumerator AnimateModels()
    {
        // Waits a frame after the models are created before touching their Animation components.
        yield return null;

        foreach (KeyValuePair<CharType, GameObject> kv in charTypeToModel)
        {
            kv.Value.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
            kv.Value.GetComponentInChildren<Animation>().Play("idle");
        }
    }
    
    public void UpdateModelTier(CharType type)
    {
        // Throws for a type that Init did not create a model for.
        PrefabBankChar.Instance.UpdateModelTier(charTypeToModel[type], CacheTeamInfo.GetCharInformationForHero (type), PrefabBankChar.TextureLevel);
    }
    public void UpdateModelTier(CharType type, CharInformation charInfo)
    {
        PrefabBankChar.Instance.UpdateModelTier(charTypeToModel[type], charInfo, PrefabBankChar.TextureLevel);
    }

    #region Functionality
    public GameObject GetCharacterByType(CharType type)
    {
        return charTypeToModel.ContainsKey(type) ? charTypeToModel[type] : null;
    }

    public void ReturnCharacter(GameObject hero, CharType heroType)
    {
        Hierarchy.ParentToAndResetLocals(hero.transform, planeToPlaceCharacters.transform);
        // Restores the slot position recorded in Init after resetting the transform under the
        // plane.
        hero.transform.localPosition = charTypeToPosition[heroType];
    }
    #endregion
}

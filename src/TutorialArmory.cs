/*
 * Armory tutorial that walks the player through healing every hurt hero, then through closing the
 * menu. Start locks the menu, tracks each hero below full life, points a hand at one heal button
 * at a time, marks the tutorial complete after the first heal, and once all are healed unlocks and
 * points at the close button. It destroys itself after the armory controller is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialArmory : MonoBehaviour
{
    private MenuArmoryController _armoryController;

    private TutorialDrag _drag;

    public void Init(MenuArmoryController armoryController) {
        _armoryController = armoryController;
    }

    private IEnumerator Start() {
        BlockInput();

        // WaitForCharRestore adds its hero before its first yield, so the set is complete when
        // GetCharsToRestore returns and WaitForHeals reads its starting count.
        HashSet<CharType> charsToRestore = GetCharsToRestore();
        StartCoroutine(DisplayDrags());
        yield return StartCoroutine(WaitForHeals(charsToRestore));

        ForceToClose();
        // Unity's overloaded null check turns true once the controller has been destroyed.
        while (_armoryController != null) {
            yield return null;
        }

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (_drag != null)
        {
            Destroy(_drag.gameObject);
        }
    }

    private void BlockInput() {
        _armoryController.topBar.SetCloseBlocked(true);
        _armoryController.topBar.SetGoldSellerBlocked(true);
        foreach (ArmoryContent content in _armoryController.Contents) {
            content.BlockEquipInput();
        }

        _armoryController.teamDisplay.BlockInput();
    }

    private HashSet<CharType> GetCharsToRestore() {
        HashSet<CharType> charsToRestore = new HashSet<CharType>();
        foreach (ArmoryContent content in _armoryController.Contents) {
            LifeInfo lifeInfo = CacheLife.GetLifeInfo(content.Type);
            if (lifeInfo.percentage < 1f) {
                StartCoroutine(WaitForCharRestore(content.Type, content, charsToRestore));
            }
        }
        return charsToRestore;
    }

    private IEnumerator WaitForCharRestore(CharType charType, ArmoryContent content, HashSet<CharType> charsToRestore)
    {
        charsToRestore.Add(charType);

        while (CacheLife.GetLifeInfo(charType).percentage < 1f) {
            yield return null;
        }

        charsToRestore.Remove(charType);
    }

    private IEnumerator DisplayDrags() {
        foreach (ArmoryContent content in _armoryController.Contents) {
            LifeInfo lifeInfo = CacheLife.GetLifeInfo(content.Type);
            // Heroes are handled in list order, one hand at a time; a hero healed before its turn
            // comes gets no hand.
            if (lifeInfo.percentage < 1f) {
                yield return StartCoroutine(DisplayDragOnContent(content));
            }
        }
    }

    private IEnumerator DisplayDragOnContent(ArmoryContent content) {
        _drag = CreateDragAtButton(content._healButton, 0f);

        while (CacheLife.GetLifeInfo(content.Type).percentage < 1f) {
            yield return null;
        }

        Destroy(_drag.gameObject);
    }

    private IEnumerator WaitForHeals(HashSet<CharType> charsToRestore) {
        int totalToRestore = charsToRestore.Count;
        bool sentTutorialComplete = false;
        while (true) {
            // Completion is recorded as soon as the first hero is healed, not when all are. With
            // nothing to heal the count never drops below zero, so the loop ends without recording
            // it.
            if (!sentTutorialComplete && charsToRestore.Count < totalToRestore) {
                CacheTutorial.SetTutorialCompleted(MainTutorialType.Armory);
                AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.HealHeroes);
                sentTutorialComplete = true;
            }

            if (charsToRestore.Count == 0) {
                break;
            }

            yield return null;
        }
    }
    
    private void ForceToClose() {
        _armoryController.topBar.SetCloseBlocked(false);
        _drag = CreateDragAtButton(_armoryController.topBar.button, -45f);
    }

    private TutorialDrag CreateDragAtButton(MonoBehaviour button, float angle) {
        TutorialDrag drag = PopupUtil.CreateTutorialDrag();
        Hierarchy.SetLayerRecursively(drag.gameObject, CollisionLayers.GUI);

        // The hand sits 5 units lower in z than the button and is put on the GUI layer.
        float zDepth = button.transform.position.z - 5f;
        drag.transform.position = drag.transform.position.MoveZ(zDepth);
        drag.SetupAsSinglePosition(button.transform, new Vector2(0f, 0f), angle, true);

        return drag;
    }
}

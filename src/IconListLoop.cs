/*
 * Scrolls a row of icon GameObjects along local x in an endless loop, showing a fixed number at a
 * time. Init splits the icons into a visible queue, laid out from a computed head position back to
 * a tail position, and a hidden queue of inactive icons. Each Update shifts every visible icon,
 * and once the front icon passes one spacing beyond the head it is deactivated and sent to the
 * back of the hidden queue, while the oldest hidden icon reappears at the tail. Motion only runs
 * when there are more icons than visible slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IconListLoop : MonoBehaviour {
    public float DIRECTION = 1;
    public float SPEED = 1;
    public float DISTANCE = 1.5f;
    public int VISIBLE_ICONS_COUNT = 3;
    public float ICONS_SCALE = 1;

    /// <summary>
    /// Queue order matches x order: the front is the icon leading in the direction of travel, and
    /// recycled icons join at the back.
    /// </summary>
    Queue<GameObject> _visibleIcons;
    Queue<GameObject> _hiddenIcons;

    /// <summary>
    /// Set by DefineHeadPosition and GetVisibleIconsPositions during Init; _tailPosition ends as
    /// the x of the last visible slot.
    /// </summary>
    float _headPosition;
    float _tailPosition;

    bool _move;
    /// <summary>
    /// Scales recorded on the first Init, so later Init calls apply ICONS_SCALE to the original
    /// scale instead of compounding it.
    /// </summary>
    Dictionary<Transform, Vector3> _initialScales;
    

    void Update() {
        if (!_move) {
            return;
        }

        if (_visibleIcons != null && _visibleIcons.Count > 0) {
            float deltaTime = Time.deltaTime;

            // move icons
            foreach (GameObject icon in _visibleIcons) {
                float newValue = icon.transform.localPosition.x + deltaTime * SPEED * DIRECTION;
                Hierarchy.LocalPositionX(icon.transform, newValue);
            }

            // from head icon check if its time to swap items
            float iconX = _visibleIcons.Peek().transform.localPosition.x;
            // Example with four icons, three visible, DISTANCE 1.5 and DIRECTION 1: head is 0.75,
            // so the front icon swaps once x exceeds 2.25. Abs lets the same test serve a negative
            // DIRECTION.
            float limit = Mathf.Abs(_headPosition) + DISTANCE;

            if (Mathf.Abs(iconX) > limit) {
                // hide the icon and put in the hidden queue
                GameObject icon = _visibleIcons.Dequeue();

                SetIconVisible(icon, false);
                // Enqueuing first still works because _move guarantees another icon already waits
                // in the hidden queue, so the dequeue below returns a different icon.
                _hiddenIcons.Enqueue(icon);

                // show hidden icon and put in the tail
                GameObject aux = _hiddenIcons.Dequeue();
                // The rest of the row has moved about one DISTANCE forward by now, so this fills
                // the gap at the tail.
                Hierarchy.LocalPositionX(aux.transform, _tailPosition);
                SetIconVisible(aux, true);

                _visibleIcons.Enqueue(aux);
            }
        }
    }

    /// <summary>
    /// Runs when inspector values change: gathers every icon, visible first, and reruns Init so new
    /// spacing, count or scale apply. Returns early before the first Init or after DestroyItems.
    /// </summary>
    void OnValidate() {
        if (_visibleIcons == null) {
            return;
        }
        List<GameObject> list = new List<GameObject>();
        foreach (GameObject go in _visibleIcons) {
            list.Add(go);
        }
        foreach (GameObject go in _hiddenIcons) {
            list.Add(go);
        }

        Init(list);
    }

    public void Init(List<GameObject> inputIcons) {
        // Only logs; with zero or fewer slots every icon goes to the hidden queue.
        if (VISIBLE_ICONS_COUNT < 1) {
            Debug.LogError("ERROR - VISIBLE_ICONS_COUNT must be > 0");
        }

        // init lists
        if (inputIcons == null || inputIcons.Count < 1) {
            Debug.LogWarning("Empty icon list!");
            return;
        }

        int _numIcons = inputIcons.Count;
        // Decided before the clamp and before DefineHeadPosition, which offsets a moving row
        // differently. The clamp rewrites the public field, so later Init calls start from the
        // reduced count.
        _move = _numIcons > VISIBLE_ICONS_COUNT;

        VISIBLE_ICONS_COUNT = _numIcons < VISIBLE_ICONS_COUNT ? _numIcons : VISIBLE_ICONS_COUNT;

        _visibleIcons = new Queue<GameObject>();
        _hiddenIcons = new Queue<GameObject>();

        // GetVisibleIconsPositions starts from _headPosition, so this call must come first.
        DefineHeadPosition();
        List<Vector3> positions = GetVisibleIconsPositions();

        bool init = false;
        if (_initialScales == null) {
            _initialScales = new Dictionary<Transform, Vector3>();
            init = true;
        }

        for (int i = 0; i < _numIcons; i++) {
            GameObject go = inputIcons[i];
            // Parentless icons are adopted so their localPosition is relative to this row.
            if (go.transform.parent == null) {
                go.transform.parent = transform;
            }
            Hierarchy.EnsureGameObjectActivity(go, true);
            Hierarchy.SetLayerRecursively(go, CollisionLayers.GUI);

            if (i < VISIBLE_ICONS_COUNT) {
                // visible items
                go.transform.localPosition = positions[i];
                SetIconVisible(go, true);
                _visibleIcons.Enqueue(go);
            }
            else {
                // hidden items
                go.transform.localPosition = Vector3.zero;
                SetIconVisible(go, false);
                _hiddenIcons.Enqueue(go);
            }

            if (init) {
                _initialScales[go.transform] = go.transform.localScale;
            }
            go.transform.localScale = _initialScales[go.transform] * ICONS_SCALE;
        }
    }

    /// <summary>
    /// Nulling the queues stops Update and OnValidate, and nulling the scale table makes the next
    /// Init record fresh scales.
    /// </summary>
    public void DestroyItems() {
        if (_visibleIcons != null) {
            foreach (GameObject go in _visibleIcons) {
                Destroy(go);
            }
            _visibleIcons.Clear();
            _visibleIcons = null;
        }

        if (_hiddenIcons != null) {
            foreach (GameObject go in _hiddenIcons) {
                Destroy(go);
            }
            _hiddenIcons.Clear();
            _hiddenIcons = null;
        }

        if (_initialScales != null) {
            _initialScales.Clear();
            _initialScales = null;
        }
    }

    /// <summary>
    /// Examples with DISTANCE 1.5 and DIRECTION 1: three static icons give slots 1.5, 0, -1.5;
    /// three moving icons give 0.75, -0.75, -2.25; two static icons give 0.75 and -0.75.
    /// </summary>
    void DefineHeadPosition() {
        _headPosition = VISIBLE_ICONS_COUNT / 2 * DISTANCE * DIRECTION;

        float aux = 0;
        if (VISIBLE_ICONS_COUNT % 2 == 0) {
            aux = _move ? 1f : 0.5f;
        }
        else {
            aux = _move ? 0.5f : 0f;
        }

        _headPosition -= DISTANCE * DIRECTION * aux;
    }

    /// <summary>
    /// Slots step back from the head against DIRECTION, one DISTANCE apart.
    /// </summary>
    private List<Vector3> GetVisibleIconsPositions() {
        List<Vector3> positions = new List<Vector3>();
        float pos = _headPosition;
        for (int i = 0; i < VISIBLE_ICONS_COUNT; i++) {
            _tailPosition = pos;
            positions.Add(new Vector3(_tailPosition, 0, 0));

            pos -= DISTANCE * DIRECTION;
        }
        return positions;
    }

    void SetIconVisible(GameObject icon, bool visible) {
        Hierarchy.EnsureGameObjectActivity(icon, visible);
    }
}

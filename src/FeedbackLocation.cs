/*
 * Marks a spot where feedback labels appear and keeps a static per-type registry of enabled
 * locations. A label calling SetBusy claims the location for 1.5 seconds. Update counts that time
 * down and then clears the current label so that the next queued label can take over.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedbackLocation : MonoBehaviour
{
    public FeedbackType type;
    public Vector3 fadeVelocity;

    private FeedbackLabel currentLabel;
    /// <summary>
    /// Lists exist only for the four types created in the static constructor, and entries are added
    /// and removed by OnEnable and OnDisable.
    /// </summary>
    private static Dictionary<FeedbackType, List<FeedbackLocation>> currentLocations;
    private float cooldown;

    static FeedbackLocation()
    {
        currentLocations = new Dictionary<FeedbackType, List<FeedbackLocation>>();
        currentLocations[FeedbackType.Silver] = new List<FeedbackLocation>();
        currentLocations[FeedbackType.Stone] = new List<FeedbackLocation>();
        currentLocations[FeedbackType.Gold] = new List<FeedbackLocation>();
        currentLocations[FeedbackType.BlacksmithXp] = new List<FeedbackLocation>();
    }

    void OnEnable()
    {
        currentLocations[type].Add(this);
    }

    void OnDisable()
    {
        currentLocations[type].Remove(this);
    }

    void Awake()
    {
        cooldown = 0f;
    }

    public FeedbackLabel GetCurrentLabel()
    {
        return currentLabel;
    }

    public Vector3 GetFeedbackTarget()
    {
        return transform.position;
    }

    public Vector3 GetFadeVelocity()
    {
        return fadeVelocity;
    }

    public bool IsBusy()
    {
        return cooldown > 0f;
    }

    public void SetBusy(FeedbackLabel feedbackLabel)
    {
        // This is shorter than a label's 2.5-second life, so the next label can start while the
        // previous one is still fading.
        cooldown = 1.5f;
        currentLabel = feedbackLabel;
    }

    void Update()
    {

        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
            if (cooldown <= 0)
            {
                currentLabel = null;
                cooldown = 0f;
            }
        }
    }

    public static List<FeedbackLocation> GetLocations(FeedbackType type)
    {
        // Returns the live list rather than a copy.
        return currentLocations[type];
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(transform.position, 0.1f * transform.lossyScale);
        Gizmos.DrawLine(transform.position, transform.position + fadeVelocity);
    }
}

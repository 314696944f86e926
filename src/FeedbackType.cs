/*
 * Lists the four kinds of feedback, from Silver to BlacksmithXp.
 */
using UnityEngine;

public enum FeedbackType { Silver, Stone, Gold, BlacksmithXp };

/*
 * Lists two daily reward variants, followed by Count (2) and Undefined (3).
 */
using UnityEngine;

public enum DailyRewardVersion { dailyRewardA, dailyRewardB, Count, Undefined };

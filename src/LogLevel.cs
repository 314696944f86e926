/*
 * Log verbosity levels with explicit values rising from All (0) to None (3).
 */
using UnityEngine;

public enum LogLevel
{
    All = 0,
    Verbose = 1,
    Important = 2,
    None = 3,
}

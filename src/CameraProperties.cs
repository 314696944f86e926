/*
 * Serializable set of camera tuning values. The two size properties return the stored size
 * unchanged on iPad and multiplied by scalarSizeToSmallScreens on any other device.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraProperties
{

    public float MainCameraSize
    {
        get
        {
            if (DeviceUtils.IsIpad)
            {
                return mainCameraSize;
            }
            else
            {
                // With the default scalar of 1 the result equals mainCameraSize. For example, a
                // size of 5 with a scalar of 0.8 gives 4 off iPad.
                return mainCameraSize * scalarSizeToSmallScreens;
            }
        }
    }

    public float LimitCameraSize
    {
        get
        {
            if (DeviceUtils.IsIpad)
            {
                return limitCameraSize;
            }
            else
            {
                return limitCameraSize * scalarSizeToSmallScreens;
            }
        }
    }

    public IngameMode gameMode;
    public bool lockY;
    public float smoothTime;
    public float cameraHeight;
    public float mainCameraSize;
    public bool getFriendsAndEnemies = true;
    public float maxSpeed = 10.0F;
    public float MaxDistanceToTeam = 1.5F;
    public float radiusMin = 2.0F;
    public float radiusMax = 4.0F;
    public float limitCameraSize = 2.0F;
    public float scalarSizeToSmallScreens = 1;
    public float playerXOffset = 0.4f;
    public float playerYOffset = 0.3f;
    public float enemyMaxXOffset = 0.4f;



}

/*
 * Serializable settings record holding ads_fullscreen_time for JsonUtility.
 */
using System;

[Serializable]
public class BrasariaApiData
{
    public float ads_fullscreen_time;
}

/*
 * Holds serializable data for a background colour effect and for one level block, written to XML
 * and edited in the Unity inspector. Fields marked XmlIgnore, the runtime texture and the block's
 * scene object, are left out of XML, so only plain values and path strings are saved.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class BackgroundColorParam {
    public Vector2 offset;
    public float randMin, randMax;

    [XmlIgnore]public Texture2D bgTexture;
    public string bgTexturePath;
    public bool isActive = true;
    public BackgroundColorFunType funType = BackgroundColorFunType.Line;
    /// <summary>
    /// Range only limits the inspector slider; values set from code or read from XML are not
    /// clamped.
    /// </summary>
    [Range(0,1)]
    public float intensity = 1.0f;
    public Color col0 = Color.black;
    public Color col1 = Color.white;
    public float dis = 0.5f;
    public float maskThreshold = 1;
}

[Serializable]
public class Block {
    [HideInInspector]public string blockPath;
    [HideInInspector]public Vector2 pos;
    public Color col;
    public int hitToDestroy=1;
    public bool isMovable;
    public Vector2 speed;
    public Vector2 amplitude;
    public Vector2 angleStart;
    public float rotationSpeed;
    public Vector3 rotation = Vector3.zero;
    public BonusType bonus;
    [HideInInspector][XmlIgnore]public GameObject obj;

    public Block() {}
    /// <summary>
    /// Copies every value except blockPath and obj, so the copy has no path and no scene object
    /// until those are set.
    /// </summary>
    public Block(Block tmp) {
        pos = tmp.pos;
        col = tmp.col;
        hitToDestroy = tmp.hitToDestroy;
        isMovable = tmp.isMovable;
        speed = tmp.speed;
        amplitude = tmp.amplitude;
        angleStart = tmp.angleStart;
        rotationSpeed = tmp.rotationSpeed;
        bonus = tmp.bonus;
        rotation = tmp.rotation;
    }
}

/*
 * Serializable pair of object id and layer index, both starting at -1.
 */
using System;
using UnityEngine;

[Serializable]
public class LayerID
{
    [HideInInspector]
    public int objectId;
    public int layerIndex;
    public LayerID()
    {
        objectId = -1;
        layerIndex = -1;
    }
}

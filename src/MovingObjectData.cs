/*
 * Serializable pair of an integer point and a forward direction flag.
 */
using System;

[Serializable]
public class MovingObjectData
{
    public int point;
    public bool forward;
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colour presets of the Resources asset "Colors"; each play picks one.
/// </summary>
public class Colors : ScriptableObject
{
    public List<GameColors> gameColors = new List<GameColors>();
}

[System.Serializable]
public class GameColors
{
    public Color colBall;
    public Color colTrap;
    public Color colFloor;
    public Color colCenter;
}

/*
 * Describes one level: the scene name it loads, a 0 to 100 difficulty, free-form tags and a kind
 * hidden from the inspector.
 */
using System;

[Serializable]
public class LevelInfo
{
    // Hide these properties in the editor
    [UnityEngine.HideInInspector]
    public Type type;

    public enum Type
    {
        Normal,
        Challenge,
        Reward,
        Start,
        Tutorial
    }

    public string name;
    [UnityEngine.Range(0, 100)]
    public int difficulty;
    public string tags;

    public override string ToString()
    {
        // A Normal level of difficulty 40 prints as type: Normal, difficulty: 40 inside braces.
        return "{Level: " + name + ", type: " + type + ", difficulty: " + difficulty + "}";
    }
}

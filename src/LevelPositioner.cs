/*
 * Shifts the world back toward the origin once the player climbs past maxY. The player's height is
 * subtracted from levels, player, camera, background lines and height lines, added to MovedAmount
 * and pushed to the materials' _OffsetY. Example: a player at 1003 with maxY 1000 moves everything
 * down 1003 and leaves the player at 0; true height is then position plus MovedAmount.
 */
using System.Collections.Generic;
using CalviLin;
using UnityEngine;

/// <summary>
/// Repositions the whole level depending on how far the player travels
/// </summary>
public class LevelPositioner : MonoBehaviour
{
    private const string OFFSET = "_OffsetY";

    [SerializeField]
    private UnityEngine.Material[] offsetableMaterials;

    #region Properties
    public float MovedAmount { get; private set; }
    #endregion

    private LevelManager manager;
    [SerializeField]
    private float maxY = 1000;

    private void Awake()
    {
        manager = GetComponent<LevelManager>();
    }

    public void Reset()
    {
        MovedAmount = 0;
        OffsetMaterials();
    }

    public bool ShouldReposition()
    {
        // Always false while running from a level scene.
        return Game.Player.Rigidbody2D.position.y > maxY && !manager.IsRunningFromLevelScene;
    }

    public void Reposition()
    {
        float amount = Game.Player.Rigidbody2D.position.y;
        MovedAmount += amount;

        MoveLevels(amount);
        MoveElements(amount);
        OffsetMaterials();
        MoveBackgroundLines(amount);
        Game.Effects.HeightLines.MoveLines(amount);
    }

    private void MoveLevels(float amount)
    {
        List<Level> levels = manager.Levels;
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].transform.position = levels[i].transform.position.AddY(-amount);
        }
    }

    private void MoveElements(float amount)
    {
        Game.Player.Rigidbody2D.position = Game.Player.Rigidbody2D.position.AddY(-amount);
        Game.Camera.Rigidbody2D.position = Game.Camera.Rigidbody2D.position.AddY(-amount);
    }

    private void OffsetMaterials()
    {
        for (int i = 0; i < offsetableMaterials.Length; i++)
        {
            // Receives the accumulated shift rather than the last step.
            offsetableMaterials[i].SetFloat(OFFSET, MovedAmount);
        }
    }

    private void MoveBackgroundLines(float amount)
    {
        for (int i = 0; i < Game.Effects.BackgroundLines.CurrentLines.Count; i++)
        {
            BackgroundLines lines = Game.Effects.BackgroundLines.CurrentLines[i];
            lines.transform.position = lines.transform.position.AddY(-amount);
        }
    }
}

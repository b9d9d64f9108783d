/*
 * A window type whose lifecycle overrides are all empty, so it adds no controls, listeners or
 * setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverWindow : BaseWindowWrapper<GameOverWindow>
{
    protected override void InitCtrl()
    {
    }
    protected override void OnPreOpen() 
    {
    }
    protected override void OnOpen()
    {
    }
    protected override void InitMsg()
    {
    }
    protected override void ClearMsg()
    {
    }
}

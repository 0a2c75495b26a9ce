/*
 * Clears the map fog and opens the map screen when used, through the top bar cached in Initialize.
 */
using UnityEngine;

public class UO_TableMap : IUO
{
    UI_RightTopBar bar;

    public override void Initialize() {
        bar = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<UI_RightTopBar>();
    }

    public override void OnUse() {
        bar.ClearMapFog();
        bar.ShowMapScreen(true);
    }

}

using UnityEngine;

/// <summary>
/// A buff or debuff: time 0 is permanent, timeReal counts down the time left.
/// </summary>
public interface IEffect
{
    Sprite icon { get; set; }
    float time { get; set; }
    float timeReal { get; set; }
    float value { get; set; }
}

/// <summary>
/// An item effect carrying an int Value that UseEffect applies.
/// </summary>
public interface IItemEffect
{
    int Value { get; set; }

    void UseEffect();
}

/// <summary>
/// What a usable object does when a creature enters, stays, uses and leaves it.
/// </summary>
public interface IUObject
{
    Creature target { get; set; }

    void Initialize();

    bool Condition(Creature t);

    void OnStay();

    void OnUse();

    void OnExit();
}

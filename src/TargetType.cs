/// <summary>
/// The fruits and vegetables the juice game asks for.
/// </summary>
public enum TargetType
{
    Tomato,
    Strawberry,
    Apple,
    Cucumber,
    Kiwi,
    Banana,
    Lemon,
    Carrot,
    Orange,
    Pumpkin,
    Eggplant,
    Grape,
    Plum
}

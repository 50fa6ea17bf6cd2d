/// <summary>
/// Salad ingredients, in the order of the table ingredients' sequence children.
/// </summary>
public enum SaladElement
{
    Lettuce,
    Tomato,
    Cucumber,
    Onion,
    Pepper,
    Carrot,
    Corn,
    Olive,
    Cheese,
    Egg
}

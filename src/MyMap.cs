/// <summary>
/// Values of LevelProperties.map.
/// </summary>
public class MyMap
{
    public enum gridty
    {
        grass = 0,
        mountain = 1,
        water = 2,
        rock = 3, // indirect hits on it deal half damage
        house = 4,
        mainhouse = 5,
    }
}

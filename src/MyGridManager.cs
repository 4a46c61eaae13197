using UnityEngine;

/// <summary>
/// Lays the board's tiles and keeps them painted after the map. Grid sizes are floats, so
/// gridwidth / 2 is 4.5 and every column lies half a column from the edge that gridvalue truncates
/// at.
/// </summary>
public class MyGridManager : MonoBehaviour
{
    public float distance = 100; // size of a tile in pixels
    public float gridwidth = 9;
    public float gridheight = 9;
    public float ws; // horizontal screen scale
    public float hs; // vertical screen scale
    public float bottomoffset = 40; // pixels below the lowest row

    [SerializeField]
    private GameObject tile; // template with ClickDetector, FieldAttributes and SpriteRenderer

    [SerializeField]
    private GameObject figaction;

    [SerializeField]
    private GameObject level;

    [SerializeField]
    private Sprite[] sprites; // one per map value

    // tile names per map value, as InputSystem reads them
    private string[] names = { "Wiese", "Gebirge", "Wasser", "Fels", "Haus", "Haupthaus" };

    private GameObject[,] tiles;

    private FigureActions figureactions;

    private LevelProperties levelprops;

    private void Awake()
    {
        figureactions = figaction.GetComponent<FigureActions>();
        levelprops = level.GetComponent<LevelProperties>();
        ws = Camera.main.pixelWidth / 1920f; // screens are laid out for 1920 x 1080
        hs = Camera.main.pixelHeight / 1080f;
    }

    private void Start()
    {
        tiles = new GameObject[(int)gridwidth, (int)gridheight];
        for (int i = 0; i < gridwidth; i++)
        {
            for (int j = 0; j < gridheight; j++)
            {
                tiles[i, j] = Instantiate(tile, this.transform);
                figureactions.setposition(tiles[i, j], i, j);
                tiles[i, j].GetComponent<FieldAttributes>().gridx = i;
                tiles[i, j].GetComponent<FieldAttributes>().gridy = j;
            }
        }
        repaintgrid();
    }

    public void repaintgrid() // give every tile the sprite and the name of its map value
    {
        for (int i = 0; i < gridwidth; i++)
        {
            for (int j = 0; j < gridheight; j++)
            {
                tiles[i, j].GetComponent<SpriteRenderer>().sprite = sprites[levelprops.map[i, j]];
                tiles[i, j].GetComponent<FieldAttributes>().name = names[levelprops.map[i, j]];
            }
        }
    }
}

using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameResult : MonoBehaviour
{
    [SerializeField]
    private TMP_Text resultdisplay;

    /// <summary>
    /// Static, so results survive the scene load. Both arrays are indexed by levelnumber - 1, so
    /// only levels 1 and 2 fit.
    /// </summary>
    public static bool[] won = new bool[2];
    public static int[] wonstatus = new int[2];

    private void Start()
    {
        resultdisplay.text = won[LevelNumber.levelnumber - 1] ? "Du hast gewonnen" : "Du hast verloren"; // display the result
        if (won[LevelNumber.levelnumber - 1])
        {
            resultdisplay.color = new Color(0, 0, 1); // color won blue, lost red
            resultdisplay.text += "\nmit " + wonstatus[LevelNumber.levelnumber - 1] + " übrigen Häusern"; // if the player won, mention the status
        }
        else
        {
            resultdisplay.color = new Color(1, 0, 0);
        }
    }

    public static void LoadGameEnd()
    {
        SceneManager.LoadScene((int)Scenes.GameResult); // load the end of a game
    }
}

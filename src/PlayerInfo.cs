using TMPro;
using UnityEngine;

/// <summary>
/// Shows the selected figure's name, health, moves left and abilities.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject figaction; // gameobject which consists figureaction script

    [SerializeField]
    private TMP_Text display;

    private FigureActions figureactions;

    private void Awake()
    {
        figureactions = figaction.GetComponent<FigureActions>();
    }

    private void Update()
    {
        showinfo(); // keep health and moves up to date
    }

    public void showinfo()
    {
        GameObject selected = figureactions.selectedObject;
        if (selected == null || selected.GetComponent<FigureAttributeScript>() == null) // no figure selected
        {
            display.text = "";
            return;
        }
        FigureAttributeScript props = selected.GetComponent<FigureAttributeScript>();
        display.text =
            selected.name
            + "  Health: " + props.health
            + "  Moves left: " + props.movesleft
            + "  Abilities: " + props.abilityname[0] + ", " + props.abilityname[1];
    }
}

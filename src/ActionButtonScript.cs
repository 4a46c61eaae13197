using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ActionButtonScript : MonoBehaviour
{
    [SerializeField]
    private int abilitytype;

    [SerializeField]
    private GameObject figaction;
    [SerializeField]
    private GameObject tman;
    [SerializeField]
    private GameObject inputmanager;

    private FigureActions figureactions;
    private TurnManager turnmanager;

    private InputSystem inputsystem;
    
    void Awake()
    {
        figureactions = figaction.GetComponent<FigureActions>();
        turnmanager = tman.GetComponent<TurnManager>();
        inputsystem = inputmanager.GetComponent<InputSystem>();
    }

    /// <summary>
    /// The first press during the player's turn enters targeting mode and starts the ability; any
    /// press while step is nonzero cancels targeting and clears the input callback. Requires a
    /// selected object, which must be a player figure.
    /// </summary>
    public void exeability(){
        if(figureactions.selectedObject.tag=="Figure" && figureactions.selectedObject.GetComponent<FigureAttributeScript>().player && turnmanager.turn){
            if(turnmanager.step==0){
                turnmanager.actiondisplay.text = "Use ability by clicking on a target: ";
                turnmanager.step = 1;
                figureactions.startability(figureactions.selectedObject,abilitytype);
            }else{
                turnmanager.step = 0;
                inputsystem.functiontocallback = (int)Callback.Nothing;
                turnmanager.actiondisplay.text = "Stop all enemies";
            }
        }else{
            Debug.Log("Select Player to use ability");
        }
    }
}

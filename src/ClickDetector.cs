/*
 * Forwards a mouse press on this object to InputSystem with its grid coordinates: fields report
 * the gridx/gridy stored in their FieldAttributes, while figures have theirs computed from world
 * position by FigureActions.gridvalue.
 */
using UnityEngine;

public class ClickDetector : MonoBehaviour
{
    public bool isfield;

    [SerializeField]
    private GameObject inputmanager;
    [SerializeField]
    private GameObject figaction;

    private InputSystem inputsystem;
    private FigureActions figureactions;

    void Awake()
    {
        inputsystem = inputmanager.GetComponent<InputSystem>();
        figureactions = figaction.GetComponent<FigureActions>();
    }

    /// <summary>
    /// Unity calls this when the mouse is pressed over the object's collider.
    /// </summary>
    public void OnMouseDown()
    {
        if(isfield){
            inputsystem.fieldclickdetected(this.gameObject,this.gameObject.GetComponent<FieldAttributes>().gridx,this.gameObject.GetComponent<FieldAttributes>().gridy);
        }else{
            inputsystem.figureclickdetected(this.gameObject,figureactions.gridvalue(this.gameObject.transform.position)[0],figureactions.gridvalue(this.gameObject.transform.position)[1]);
        }
    }
}

/*
 * Rewrites the energy text from TurnManager every frame once round is above zero; before that, the
 * text stays unchanged.
 */
using UnityEngine;
using TMPro;

public class EnergyDisplayScript : MonoBehaviour
{
    [SerializeField]
    private GameObject tman;
    [SerializeField]
    private TMP_Text display;

    private TurnManager turnmanager;
    
    void Awake()
    {
        turnmanager = tman.GetComponent<TurnManager>();
    }

    void Update()
    {
        if(turnmanager.round>0){
            display.text = "Energy left: "+turnmanager.energy;
        }
    }
}

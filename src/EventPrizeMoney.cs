/*
 * Holds the UI references for one prize row: a prize amount, a rank and a name.
 */
using UnityEngine;


public class EventPrizeMoney : MonoBehaviour {

    public GameEnginePlayerAccountCurrencyLabelRepresentation labelPrize;
    public UnityEngine.UI.Text labelRank;
    public UnityEngine.UI.Text labelName;
}

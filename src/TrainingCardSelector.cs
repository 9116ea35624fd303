/*
 * Tracks whether a slot holds a selected training card, hiding the plus sign while selected and
 * showing it again on Deselect.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class TrainingCardSelector : MonoBehaviour
{
    public UILabel plusSign;

    public bool IsSelected { get; private set; }
    public TrainingCardResult Card { get; private set; }

    /// <summary>
    /// Init only ever calls Select; when not selected, the plus sign keeps its current state.
    /// </summary>
    public void Init(TrainingCardResult cardResult, bool selected = false)
    {
        Card = cardResult;
        IsSelected = false;
        if (selected) { Select(); }
    }

    public void Select()
    {
        plusSign.gameObject.SetActive(false);
        IsSelected = true;
    }

    public void Deselect()
    {
        plusSign.gameObject.SetActive(true);
        IsSelected = false;
    }
}

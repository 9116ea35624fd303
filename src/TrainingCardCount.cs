/*
 * Shows how many training cards of one kind exist: the whole session list, or the pitcher or
 * batter sequences from TrainingLogic. A count of zero deactivates the whole object instead of
 * showing 0.
 */
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;

public class TrainingCardCount : MonoBehaviour
{
    public enum Mode
    {
        AllCards,
        PitcherCards,
        BatterCards
    }

    public UILabel cardCountLabel;

    public void Init(Mode mode)
    {
        int count = 0;

        switch (mode)
        {
            case Mode.AllCards:
                count = ApplicationSession.Instance.trainingCards.Count;
                break;
            case Mode.PitcherCards:
                // ToList materializes the sequence only to read its Count.
                count = TrainingLogic.AllPitcherCards.ToList().Count;
                break;
            case Mode.BatterCards:
                count = TrainingLogic.AllBatterCards.ToList().Count;
                break;
        }

        if (count == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        cardCountLabel.text = count.ToString();
    }
}

/*
 * Picks one entry from a weighted list at startup, activates that entry's target and deactivates
 * the targets of all other entries, then removes itself so the pick happens once. An empty list is
 * first filled from the direct children, each with weight 1. MakeChoice adds up the weights,
 * treats an all-zero total as equal weights, and walks the running weights against a random point
 * to find the chosen index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivateRandomChild : MonoBehaviour
{
    [System.Serializable]
    public class Choice
    {
        public GameObject target;
        public float weight;

        public Choice() { }

        public Choice(GameObject target, float weight)
        {
            this.target = target;
            this.weight = weight;
        }
    }

    public List<Choice> choices = new List<Choice>();

    void Start()
    {
        if (choices.Count == 0)
        {
            // If the user hasn't specified any choices, assume all direct children are choices with equal probabilities
            AddChildrenToChoices();
        }

        int numChoices = choices.Count;
        if (numChoices > 0)
        {
            int selectedChoice = MakeChoice();

            for (int i = 0; i < numChoices; ++i)
            {
                if (i == selectedChoice)
                {
                    choices[i].target.SetActive(true);
                }
                else
                {
                    choices[i].target.SetActive(false);
                }
            }
        }

        // Removes only this component, not its GameObject, so the chosen layout stays and no later
        // Start reruns the pick.
        Destroy(this);
    }

    private void AddChildrenToChoices()
    {
        int numChildren = transform.childCount;
        for (int i = 0; i < numChildren; ++i)
        {
            // Every child gets the same weight of 1, which makes the pick uniform across children.
            choices.Add(new Choice(transform.GetChild(i).gameObject, 1.0f));
        }
    }

    private int MakeChoice()
    {
        float totalWeight = 0f;
        int numChoices = choices.Count;
        for (int i = 0; i < numChoices; ++i)
        {
            totalWeight += choices[i].weight;
        }

        if (totalWeight == 0f)
        {
            // If they left us with all choices weighted at 0, reset them to all be 1. (we know that numChoices is > 0)
            for (int i = 0; i < numChoices; ++i)
            {
                choices[i].weight = 1f;
            }
            totalWeight = numChoices;
        }

        // Random.value lies in 0..1 inclusive, so the point lies in 0..totalWeight; for weights 1
        // and 3, a value of 0.5 gives 2, which fails 2 <= 1, drops to 1, then passes 1 <= 3 and
        // returns index 1.
        float randomWeight = Random.value * totalWeight;
        for (int i = 0; i < numChoices; ++i)
        {
            if (randomWeight <= choices[i].weight)
                return i;
            randomWeight -= choices[i].weight;
        }

        // Reached only if float rounding leaves the point above the last running weight; it then
        // falls to the last entry.
        return numChoices - 1;
    }
}

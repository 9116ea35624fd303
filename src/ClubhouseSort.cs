using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sort direction lives in an instance field, so one instance must not run two sorts at once.
/// </summary>
public class ClubhouseSort
{
    #region public enums
    public enum SortType
    {
        Name = 0,
        MemberCount = 1,
        JoinAvailability = 2
    }
    #endregion

    #region private constants
    const int precedes = -1;
    const int even = 0; 
    const int follows = 1;
    private int sortMultiplier = 1;
    #endregion

    /// <summary>
    /// This function sorts the given search result entries based on the given sort criteria.  The sort is based on several criteria, 
    /// with a sorting priority on each sort function.  
    /// </summary>
    /// <param name="clubhouseResultEntries">List of clubhouse search result entires to sort.</param>
    /// <param name="sortType">Type of criteria to sort on.</param>
    /// <param name="isSortOrderReversed">True if we should sort in reverse order.</param>
    /// <returns></returns>
    public List<Transform> SortClubhouseSearchResults(List<ClubhouseSearchResultEntry> clubhouseResultEntries, SortType sortType, bool isSortOrderReversed)
    {
        // The multiplier is applied inside each comparer and reset to 1 after the sort, so a
        // reversed call does not affect the next call.
        if (isSortOrderReversed)
        {
            sortMultiplier = -1;
        }

        switch (sortType) 
        {
            case ClubhouseSort.SortType.Name:
                // If any entry lacks clubhouse data, the list is returned in its incoming order
                // instead of throwing inside the comparer.
                if (HasAllValidClubhouses(clubhouseResultEntries))
                {
                    clubhouseResultEntries.Sort(CompareClubhouseName);
                }
                break;

            case ClubhouseSort.SortType.MemberCount:
                if (HasAllValidClubhouses(clubhouseResultEntries))
                {
                    clubhouseResultEntries.Sort(CompareClubhouseMemberCount);
                }                
                break;

            case ClubhouseSort.SortType.JoinAvailability:
                // This comparer only reads memberCount when join availability ties, and it does so
                // without checking for a missing clubhouse, so the entries are checked first.
                if (HasAllValidClubhouses(clubhouseResultEntries))
                {
                    clubhouseResultEntries.Sort(CompareClubhouseJoinAvailability);
                }
                break;
            
            default:
                Debug.LogError("enum value of " + sortType + " is not recognized");
                break;
        }

        sortMultiplier = 1;
        return GetTransformsFromSearchResults(clubhouseResultEntries);
    }

    /// <summary>
    /// This function determines if each entry contains a valid Clubhouse.  We do not sort any entry without a Clubhouse
    /// since we will quite likely have a null reference error.  This function is a workaround to handle bad data from the 
    /// server, where there is a clubhouse entity id without corresponding clubhouse data payload.
    /// </summary>
    /// <param name="clubhouseResultEntries"></param>
    /// <returns></returns>
    private bool HasAllValidClubhouses(List<ClubhouseSearchResultEntry> clubhouseResultEntries)
    {
        foreach (ClubhouseSearchResultEntry entry in clubhouseResultEntries)
        {
            if (entry.Clubhouse == null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// This function compares two entries by their sort criteria.
    /// </summary>
    /// <param name="x">Clubhouse search entry.</param>
    /// <param name="y">Clubhouse search entry.</param>
    /// <returns> Integer where -1 means x precedes y, 0 means the entries are 
    /// even, and 1 means y precedes x.</returns>
    private int CompareClubhouseName(ClubhouseSearchResultEntry x, ClubhouseSearchResultEntry y)
    {
        // The name comparison is culture-sensitive. A null name on x throws.
        return (x.Clubhouse.name.CompareTo(y.Clubhouse.name) * sortMultiplier);
    }

    /// <summary>
    /// This function compares two entries by their sort criteria.  It compares on member count as its primary key,
    /// and the join availability as its secondary value.
    /// </summary>
    /// <param name="x">Clubhouse search entry.</param>
    /// <param name="y">Clubhouse search entry.</param>
    /// <returns> Integer where -1 means x precedes y, 0 means the entries are 
    /// even, and 1 means y precedes x.</returns>
    private int CompareClubhouseMemberCount(ClubhouseSearchResultEntry x, ClubhouseSearchResultEntry y)
    {
        // Reversing flips both keys. For example, with counts 10 and 12 the result is -1 normally
        // and 1 when reversed.
        int compare = (x.Clubhouse.memberCount.CompareTo(y.Clubhouse.memberCount) * sortMultiplier);
        if (compare == even)
        {
            compare = x.joinAvailability.CompareTo(y.joinAvailability) * sortMultiplier;
        }
        return compare;
    }

    /// <summary>
    /// This function compares two entries by their sort criteria.  It compares on join availability as its primary key,
    /// and the member count as its secondary value.
    /// </summary>
    /// <param name="x">Clubhouse search entry.</param>
    /// <param name="y">Clubhouse search entry.</param>
    /// <returns> Integer where -1 means x precedes y, 0 means the entries are 
    /// even, and 1 means y precedes x.</returns>
    private int CompareClubhouseJoinAvailability(ClubhouseSearchResultEntry x, ClubhouseSearchResultEntry y)
    {
        int compare = x.joinAvailability.CompareTo(y.joinAvailability) * sortMultiplier;
        if (compare == even)
        {
            compare = x.Clubhouse.memberCount.CompareTo(y.Clubhouse.memberCount) * sortMultiplier;
        }
        return compare;
    }

    /// <summary>
    /// This helper function grabs the transform from each search result entry, since in the current version of the clubhouse search results,
    /// the transform is the only necessary data.
    /// </summary>
    /// <param name="clubhouseResultEntries"></param>
    /// <returns></returns>
    private List<Transform> GetTransformsFromSearchResults(List<ClubhouseSearchResultEntry> clubhouseResultEntries)
    {
        List<Transform> transforms = new List<Transform>();
        foreach (ClubhouseSearchResultEntry entry in clubhouseResultEntries)
        {
            transforms.Add(entry.transform);
        }

        return transforms;
    }


}

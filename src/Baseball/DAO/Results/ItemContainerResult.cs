/*
 * Groups a container's contents by kind. Further containers nest through ItemSubContainerResult,
 * each pairing a display item with its own container, so containers can form a tree.
 */
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public class ItemContainerResult : BaseResult
    {
        public List<ItemResult> displayItems;

        public List<BoostResult> boosts;

        public List<PlayerResult> players;

        public List<TrainingCardResult> trainingCards;

        public List<PitcherSlotResult> pitcherSlots;

        public List<TeamLogoResult> teamLogos;

        public List<ItemSubContainerResult> subContainers;

        public int? dupeLogoCoins;
    }
}

/*
 * Describes a training card's tier, attribute and value; BattingAll and PitchingAll count as
 * multi-attribute and every other attribute as single, and ToItem wraps the card as a TrainingCard
 * item.
 */
namespace Baseball.DAO.Results
{
    public class TrainingCardResult : BaseResult, IItem
    {
        public long id;
        public TrainingCardTier tier;
        public TrainingCardAttribute attribute;
        public int value;

        public bool IsMultiAttribute { get { return attribute == TrainingCardAttribute.BattingAll || attribute == TrainingCardAttribute.PitchingAll; } }
        public bool IsSingleAttribute { get { return !IsMultiAttribute; } }

        public Item ToItem()
        {
            return new Item(ItemType.TrainingCard, string.Empty, string.Empty, string.Empty, 1);
        }
    }
}

namespace Baseball.DAO.Results
{
    /// <summary>
    /// Describes a level-up unlock. itemType is nullable, and ItemResult.CreateFromLevelUpUnlock
    /// copies it only when it has a value.
    /// </summary>
    public class LevelUpUnlockResult : BaseResult
    {
        public LevelUpUnlockType unlockType;
        public ItemType? itemType;
        public string sku;
        public int quantity;
        public string displayName;
        public string description;
        public string assetUrl;
        public bool hidden;
    }
}

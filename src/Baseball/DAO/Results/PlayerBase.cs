/*
 * Shared base for player records, covering identity, looks, handedness, six ability levels, stats,
 * skills and a hot or cold streak. It turns abilities into PlayerAttribute display objects. An
 * index from 0 to 2 maps through the role to a batting or pitching ability, GetLevel reads that
 * ability's level, and helper classes plus ApplicationSession's rank caps fill in the rest. Streak
 * state counts only while the subclass's IsStreakActive allows it.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    public abstract class PlayerBase : BaseResult
    {
        /// <summary>
        /// Captured at construction. streakExpiresOnDelta is added to it in milliseconds, so the
        /// expiry is relative to when this object was built, and a null delta makes the expiry
        /// equal this moment.
        /// </summary>
        protected DateTime now = DateTime.UtcNow;

        public long id;
		public long teamId;
        public PlayerRole role;
        public PlayerSpecialization specialization;
        public PlayerRank rank;
        public PlayerType playerType;
        public PlayerPosition primaryPosition;
        public PlayerPosition backupPosition;
        public string jerseyNumber;
        public string firstName;
        public string lastName;
        public PlayerSkinTone skinTone;
        public PlayerHairType hairType;
        public PlayerFacialHairType facialHairType;
        public PlayerHairColor hairColor;
        public PlayerHandedness battingHandedness;
        public PlayerHandedness throwingHandedness;
        public int battingVision;
        public int battingPower;
        public int battingLuck;
        public int pitchingFocus;
        public int pitchingSpeed;
        public int pitchingMojo;
        public bool isBattingBoosted;
        public PlayerStreakState streakState;
        public BatterStatsResult battingStats;
        public PitchingStatsResult pitchingStats;
        public Dictionary<string, List<BuffEffectType>> skills = new Dictionary<string, List<BuffEffectType>>();

        public long? streakExpiresOnDelta;

        public DateTime streakExpiresOn
        {
            get
            {
                return streakExpiresOnDelta != null ? now.AddMilliseconds((long)streakExpiresOnDelta) : now;
            }
        }

        /// <summary>
        /// Any id other than the six abilities, such as None, gives 0.
        /// </summary>
        public int GetLevel(PlayerAbilityId id)
        {
            switch (id)
            {
                case PlayerAbilityId.BattingVision:
                    return battingVision;

                case PlayerAbilityId.BattingPower:
                    return battingPower;

                case PlayerAbilityId.BattingLuck:
                    return battingLuck;

                case PlayerAbilityId.PitchingSpeed:
                    return pitchingSpeed;

                case PlayerAbilityId.PitchingFocus:
                    return pitchingFocus;

                case PlayerAbilityId.PitchingMojo:
                    return pitchingMojo;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Subclasses decide through IsStreakActive. When it is false the state reads None, so
        /// IsHotStreak and IsColdStreak are both false.
        /// </summary>
        public PlayerStreakState ActiveStreakState
        {
            get
            {
                return IsStreakActive ? streakState : PlayerStreakState.None;
            }
        }

        public bool IsHotStreak
        {
            get
            {
                return ActiveStreakState == PlayerStreakState.Hot;
            }
        }

        public bool IsColdStreak
        {
            get
            {
                return ActiveStreakState == PlayerStreakState.Cold;
            }
        }

        public bool IsMLBPlayer
        {
            get
            {
                return playerType == PlayerType.MLB;
            }
        }

        public string PlayerName
        {
            get
            {
                return firstName + " " + lastName;
            }
        }

        public string ERA
        {
            get
            {
                return pitchingStats == null ? "N/A" : pitchingStats.ERA;
            }
        }

        public string Handedness
        {
            get
            {
                // Batters show their batting handedness; every other role shows throwing
                // handedness.
                return role == PlayerRole.Batter ? EnumHelper.GetPlayerHandednessString(battingHandedness) : EnumHelper.GetPlayerHandednessString(throwingHandedness);
            }
        }

        /// <summary>
        /// Maps the index through AttributeIndexToId. An index outside 0 to 2 yields None and level
        /// 0.
        /// </summary>
        public PlayerAttribute CreateAttribute(int index)
        {
            return CreateAttribute(AttributeIndexToId(index));
        }

        public PlayerAttribute CreateAttribute(PlayerAbilityId attribute)
        {
            var playerAttribute = new PlayerAttribute();
            playerAttribute.attributeName = EnumHelper.GetAttributeString(attribute);
            playerAttribute.attributeDescription = EnumHelper.GetAttributeDescriptionString(attribute);
            playerAttribute.attributeIconName = AtlasHelper.GetAttributeSpriteName(attribute);
            // A negative ability level is shown as 0.
            playerAttribute.attributeLevel = Math.Max(GetLevel(attribute), 0);
            playerAttribute.atrributeColor = ColorHelper.GetAttributeColor(attribute);
            // The tier sprite and label use the rank one step above the current one, found by
            // adding 1 to the rank's numeric value.
            playerAttribute.tierSpriteName = AtlasHelper.PlayerRankToSpriteName((PlayerRank)(((int)rank) + 1), false);
            playerAttribute.tierString = EnumHelper.GetRankString((PlayerRank)(((int)rank) + 1));

            // attributeMaxLevel is set only when the session, its caps and a key equal to the
            // rank's enum name all exist; otherwise it keeps its default.
            if (ApplicationSession.Instance != null && ApplicationSession.Instance.trainingRankLevelCaps != null && ApplicationSession.Instance.trainingRankLevelCaps.ContainsKey (rank.ToString ())) {
                playerAttribute.attributeMaxLevel = ApplicationSession.Instance.trainingRankLevelCaps [rank.ToString()];
            }

            return playerAttribute;
        }

        /// <summary>
        /// Indices 0, 1 and 2 map to vision, power and luck for batters, and to focus, speed and
        /// mojo for any other role. Any other index gives None.
        /// </summary>
        protected PlayerAbilityId AttributeIndexToId(int index)
        {
            switch (index)
            {
                case 0:
                    return role == PlayerRole.Batter ? PlayerAbilityId.BattingVision : PlayerAbilityId.PitchingFocus;

                case 1:
                    return role == PlayerRole.Batter ? PlayerAbilityId.BattingPower : PlayerAbilityId.PitchingSpeed;

                case 2:
                    return role == PlayerRole.Batter ? PlayerAbilityId.BattingLuck : PlayerAbilityId.PitchingMojo;
            }

            return PlayerAbilityId.None;
        }

        /// <summary>
        /// The reverse of AttributeIndexToId for training-card attributes: a slot's batting and
        /// pitching abilities both give the same index, and anything else gives -1.
        /// </summary>
        public int AttributeToIndex(TrainingCardAttribute attribute)
        {
            switch (attribute)
            {
                case TrainingCardAttribute.BattingVision:
                case TrainingCardAttribute.PitchingFocus:
                    return 0;

                case TrainingCardAttribute.BattingPower:
                case TrainingCardAttribute.PitchingSpeed:
                    return 1;

                case TrainingCardAttribute.BattingLuck:
                case TrainingCardAttribute.PitchingMojo:
                    return 2;
            }

            return -1;
        }

        /// <summary>
        /// Each subclass decides when a streak counts as active.
        /// </summary>
        public abstract bool IsStreakActive
        {
            get;
        }

        public Streak PlayerStreak
        {
            get
            {
                var streak = new Streak();

                // When no streak is active, the returned Streak keeps its default color and null
                // strings.
                if (IsStreakActive)
                {
                    streak.streakColor = IsHotStreak ? ColorHelper.hotStreakColor : ColorHelper.coldStreakColor;
                    streak.spriteName = IsHotStreak ? AtlasHelper.hotStreakSprite : AtlasHelper.coldStreakSprite;
                    var ts = streakExpiresOn - DateTime.UtcNow;
                    // Only the Minutes and Seconds parts of the span are shown, so 1 h 5 min 3 s
                    // reads 05:03.
                    streak.timeLeft = ts.Minutes.ToString ("00") + ":" + ts.Seconds.ToString ("00");
                }

                return streak;
            }
        }

        public class Streak
        {
            public UnityEngine.Color streakColor;
            public string spriteName;
            public string timeLeft;
        }
    }
}

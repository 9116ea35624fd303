/*
 * Extends PlayerBase with training progress for six abilities, three batting and three pitching,
 * each tracked as a level, points collected and points needed for the next level. Most accessors
 * come in pairs: the overload taking a slot index converts it through AttributeIndexToId and calls
 * the PlayerAbilityId overload, whose switch picks the field. CreateAttribute and GetProgress turn
 * points into display fractions, while AttributeMaxed and AllAttributesMaxed compare levels with a
 * per-rank cap read from ApplicationSession. Static comparers order players for sorting, and
 * CreateRandom with GenerateRandomAppearance builds placeholder players from UnityEngine.Random.
 */
using System;
using System.Collections.Generic;

namespace Baseball.DAO.Results
{
    [Serializable]
    public class PlayerResult : PlayerBase, IItem
    {
        /// <summary>
        /// Per-ability progress fields: a level, the points collected toward the next level and the
        /// points that level needs. GetLevel, GetCurrentPoints and GetPointsToLevel map each
        /// PlayerAbilityId onto one of these fields, with PitchingMojo using the pLuck fields.
        /// </summary>
        public int bVisionLevel;
        public int bVisionPoints;
        public int bVisionPointsToLevel;
        public int bPowerPointsToLevel;
        public int bLuckPointsToLevel;
        public int bPowerLevel;
        public int bPowerPoints;
        public int bLuckLevel;
        public int bLuckPoints;
        public int pFocusLevel;
        public int pFocusPoints;
        public int pSpeedLevel;
        public int pSpeedPoints;
        public int pLuckLevel;
        public int pLuckPoints;
        public int pSpeedPointsToLevel;
        public int pLuckPointsToLevel;
        public int pFocusPointsToLevel;

        public int combineValue;
        public bool isBoosted;

        public int combineCost;

        public PlayerResult()
        {
        }

        /// <summary>
        /// Copies identity, appearance, handedness, base ability values, the boost flag, stats and
        /// streak state from a PlayerBase. The per-ability level and point fields and the combine
        /// fields are not set here, so they keep their defaults of 0 and false until something
        /// fills them in.
        /// </summary>
        public PlayerResult(PlayerBase playerBase)
        {
            id = playerBase.id;
            teamId = playerBase.teamId;

            role = playerBase.role;
            specialization = playerBase.specialization;
            rank = playerBase.rank;
            playerType = playerBase.playerType;

            primaryPosition = playerBase.primaryPosition;
            backupPosition = playerBase.backupPosition;

            jerseyNumber = playerBase.jerseyNumber;
            firstName = playerBase.firstName;
            lastName = playerBase.lastName;

            skinTone = playerBase.skinTone;
            hairType = playerBase.hairType;
            facialHairType = playerBase.facialHairType;
            hairColor = playerBase.hairColor;

            battingHandedness = playerBase.battingHandedness;
            throwingHandedness = playerBase.throwingHandedness;

            battingVision = playerBase.battingVision;
            battingPower = playerBase.battingPower;
            battingLuck = playerBase.battingLuck;
            
            pitchingFocus = playerBase.pitchingFocus;
            pitchingSpeed = playerBase.pitchingSpeed;
            pitchingMojo = playerBase.pitchingMojo;

            isBattingBoosted = playerBase.isBattingBoosted;

            battingStats = playerBase.battingStats;
            pitchingStats = playerBase.pitchingStats;

            streakState = playerBase.streakState;
            // The streak delta is not taken from playerBase; a fixed constant is assigned instead.
            streakExpiresOnDelta = 28000000L;
        }

        /// <summary>
        /// Surname pool used by CreateRandom. A few names are listed twice, which makes them
        /// proportionally likelier to be drawn.
        /// </summary>
        static List<string> npcLastNames = new List<string>() { "Gomez", "Hernandez",
                                                 "Castro", "Diaz", "Rivera", "Rodriguez",
                                                 "Gonzales", "Caballero", "Ramirez",
                                                 "Feliz", "Garcia", "Martinez", "Torres",
                                                 "Ruiz", "Noriega", "Salas", "Pena", "Ortega",
                                                 "Camacho", "Herrera", "Fernandez", "Banuelos",
                                                 "Rosario", "Morales", "Munoz", "Salazar", "Figueroa",
                                                 "Vallejo", "Ozuna", "Alvarez", "Corona", "Perez", "Ortiz",
                                                 "Blanco", "Balaguer", "Santos", "Batista",
                                                 "Lopez", "Sanchez", "Flores", "Reyes", "Cruz", "Castillo",
                                                 "Ramos", "Mendoza", "Jimenez", "Moreno", "Romero",
                                                 "Medina", "Aguilar", "Garza", "Vargas", "Guzman",
                                                 "Mendez", "Soto", "Delgado", "Estrada", "Nunez",
                                                 "Silva", "Luna", "Juarez", "Campos", "Avila",
                                                 "Ayala", "Santiago", "Vega", "Espinoza", "Padilla",
                                                 "Robles", "Trujillo", "Leon", "Calderon", "Santana",
                                                 "Trevino", "Pacheco", "Macias", "Roman", "Rangel",
                                                 "Escobar", "Lozano", "Zuniga", "Mora", "Cisneros",
                                                 "Cordova", "Huerta", "Marin", "Trejo", "Ventura", "Bustamante",
                                                 "Davis", "Miller", "Wilson", "Moore", "Taylor",
                                                 "Anderson", "Thomas", "Martin", "Robinson", "Clark",
                                                 "Lewis", "Walker", "Hall", "Allen", "Young",
                                                 "Wright", "Scott", "Adams", "Baker", "Brakmore",
                                                 "Huntley", "Allen","Schneider","Barnes","Wheeler",
                                                 "Parker","Adams","Green","Gray",
                                                 "Hill","Thompson","Bettis","McBride","Nelson",
                                                 "Archer","Dunvale","Gee","Franz","Kohl",
                                                 "Washington","Jackson", "Archibald", "Schmid",
                                                 "Graham","Robertson","Doyle",
                                                 "Grant","MacLean","Marsh","Williams",
                                                 "Long","Johnston","Jones","Smith","Fox", "Quessin", "Varneth","Holbrake","Pennick",
                                                 "Lee", "Morgan", "Ostrand", "Montgomery", "Fitch", "Godfrey", "Como",
                                                 "Jones", "Duncan", "Damon", "Russo", "Farrowby", "Lindqvast",
                                                 "Ross", "Brown", "Ball", "Staley", "Bowman", "Leonard", "Howard",
                                                 "Merovec", "Mitchell", "Teskamp", "Calvanne", "Chambers"
                                               };

        // helpers
        public override bool IsStreakActive
        {
            // A streak counts as active only when a state other than None is set and its expiry
            // lies in the future; once streakExpiresOn passes, the stored state remains but this
            // returns false.
            get { return streakState != PlayerStreakState.None && streakExpiresOn > DateTime.UtcNow; }
        }

        /// <summary>
        /// Replaces the streak state and delta together and stamps now with the current UTC time; a
        /// null delta is stored as is.
        /// </summary>
        public void UpdateStreak(PlayerStreakState newStreakState, long? expiresOnDelta)
        {
            streakState = newStreakState;
            streakExpiresOnDelta = expiresOnDelta;
            now = DateTime.UtcNow;
        }

        /// <summary>
        /// Index overload: converts the slot index through AttributeIndexToId and delegates to the
        /// PlayerAbilityId overload, the same pattern GetLevel, SetLevel, GetCurrentPoints,
        /// GetPointsToLevel and GetProgress follow.
        /// </summary>
        public PlayerAttribute CreateAttribute(int index)
        {
            return CreateAttribute(AttributeIndexToId(index));
        }

        /// <summary>
        /// Starts from the attribute PlayerBase builds and overlays this player's training
        /// progress. Example: 30 current points out of 120 needed gives a slider value of 0.25 and
        /// the summary 30/120. The float casts stop integer division from truncating the fraction
        /// to 0.
        /// </summary>
        public PlayerAttribute CreateAttribute(PlayerAbilityId abilityId)
        {
            PlayerAttribute playerAttribute = base.CreateAttribute(abilityId);

            int currentPoints = GetCurrentPoints(abilityId);
            int pointsToLevel = GetPointsToLevel(abilityId);

            playerAttribute.attributeCurrentPoints = currentPoints;
            playerAttribute.attributeUpperPoints = pointsToLevel;
            playerAttribute.atrributeSliderValue = (float)currentPoints / (float)pointsToLevel;
            playerAttribute.attributeProgressSummary = String.Format("{0}/{1}", currentPoints, pointsToLevel);

            return playerAttribute;
        }
        
        public int GetLevel(int index)
        {
            return GetLevel(AttributeIndexToId(index));
        }

        /// <summary>
        /// Returns 0 for any id outside the six handled abilities, so a caller cannot tell an
        /// unhandled id from a level-0 ability.
        /// </summary>
        public int GetLevel(PlayerAbilityId id)
        {
            switch (id)
            {
                case PlayerAbilityId.BattingVision: return bVisionLevel;
                case PlayerAbilityId.BattingPower: return bPowerLevel;
                case PlayerAbilityId.BattingLuck: return bLuckLevel;
                case PlayerAbilityId.PitchingSpeed: return pSpeedLevel;
                case PlayerAbilityId.PitchingFocus: return pFocusLevel;
                case PlayerAbilityId.PitchingMojo: return pLuckLevel;
                default: return 0;
            }
        }

        public void SetLevel(int index, int newLevel)
        {
            SetLevel(AttributeIndexToId(index), newLevel);
        }

        /// <summary>
        /// Ids outside the six handled abilities are ignored and every level stays unchanged.
        /// </summary>
        public void SetLevel(PlayerAbilityId id, int newLevel)
        {
            switch (id)
            {
                case PlayerAbilityId.BattingVision: bVisionLevel = newLevel; break;
                case PlayerAbilityId.BattingPower: bPowerLevel = newLevel; break;
                case PlayerAbilityId.BattingLuck: bLuckLevel = newLevel; break;
                case PlayerAbilityId.PitchingSpeed: pSpeedLevel = newLevel; break;
                case PlayerAbilityId.PitchingFocus: pFocusLevel = newLevel; break;
                case PlayerAbilityId.PitchingMojo: pLuckLevel = newLevel; break;
            }
        }

        /// <summary>
        /// Sums the levels at slot indexes 0, 1 and 2, whichever abilities AttributeIndexToId maps
        /// them to; levels 3, 5 and 2 give 10.
        /// </summary>
        public int CombinedAttributesLevelTotal
        {
            get
            {
                int level = GetLevel(0) + GetLevel(1) + GetLevel(2);
                return level;
            }
        }

        public int GetCurrentPoints(int index)
        {
            return GetCurrentPoints(AttributeIndexToId(index));
        }
        
        /// <summary>
        /// Points collected toward the next level; 0 for unhandled ids.
        /// </summary>
        public int GetCurrentPoints(PlayerAbilityId id)
        {
            switch (id)
            {
                case PlayerAbilityId.BattingVision: return bVisionPoints;
                case PlayerAbilityId.BattingPower: return bPowerPoints;
                case PlayerAbilityId.BattingLuck: return bLuckPoints;
                case PlayerAbilityId.PitchingSpeed: return pSpeedPoints;
                case PlayerAbilityId.PitchingFocus: return pFocusPoints;
                case PlayerAbilityId.PitchingMojo: return pLuckPoints;
                default: return 0;
            }
        }

        public int GetPointsToLevel(int index)
        {
            return GetPointsToLevel(AttributeIndexToId(index));
        }
        
        /// <summary>
        /// Points the next level needs; 0 for unhandled ids, which GetProgress relies on to skip
        /// the division.
        /// </summary>
        public int GetPointsToLevel(PlayerAbilityId id)
        {
            switch (id)
            {
                case PlayerAbilityId.BattingVision: return bVisionPointsToLevel;
                case PlayerAbilityId.BattingPower: return bPowerPointsToLevel;
                case PlayerAbilityId.BattingLuck: return bLuckPointsToLevel;
                case PlayerAbilityId.PitchingSpeed: return pSpeedPointsToLevel;
                case PlayerAbilityId.PitchingFocus: return pFocusPointsToLevel;
                case PlayerAbilityId.PitchingMojo: return pLuckPointsToLevel;
                default: return 0;
            }
        }

        public float GetProgress(int index)
        {
            return GetProgress(AttributeIndexToId(index));
        }

        /// <summary>
        /// Fraction of the current level completed, e.g. 45 of 60 points gives 0.75. When the
        /// target is 0, including for unhandled ids, it returns 0 instead of dividing.
        /// </summary>
        public float GetProgress(PlayerAbilityId id)
        {
            int current = GetCurrentPoints(id);
            int toLevel = GetPointsToLevel(id);
            if (toLevel == 0) return 0.0f;
            return (float)current / (float)toLevel;
        }

        /// <summary>
        /// True once the level at this index reaches or passes the cap for the player's rank,
        /// looked up in ApplicationSession by the rank's enum name. With a cap of 10, level 10
        /// already counts as maxed.
        /// </summary>
        public bool AttributeMaxed(int index)
        {
            int trainingRankLevelCap = ApplicationSession.Instance.trainingRankLevelCaps[rank.ToString()];
            return GetLevel(index) >= trainingRankLevelCap;
        }
        /// <summary>
        /// Checks only slot indexes 0 to 2 and returns false at the first level below the rank cap;
        /// it returns true only when all three have reached it.
        /// </summary>
        public bool AllAttributesMaxed()
        {
            int trainingRankLevelCap = ApplicationSession.Instance.trainingRankLevelCaps[rank.ToString()];
            for (int i = 0; i < 3; ++i)
            {
                if (GetLevel(i) < trainingRankLevelCap)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the three pitching levels straight from their fields, not through slot indexes.
        /// </summary>
        public int SumOfPitcherAttributes
        {
            get
            {
                return pFocusLevel + pSpeedLevel + pLuckLevel;
            }
        }

        /// <summary>
        /// Role label used for display and by ToItem: BATTER, PITCHER, or an empty string for any
        /// other role.
        /// </summary>
        public string PlayerPosition
        {
            get
            {
                switch (role)
                {
                    case PlayerRole.Batter:
                        return "BATTER";
                    case PlayerRole.Pitcher:
                        return "PITCHER";
                    default:
                        return string.Empty;

                }
            }
        }

        /// <summary>
        /// Short position code built from role and specialization together: SP or RP for pitchers,
        /// C, IF or OF for batters. Any other combination, such as a batter with a pitcher
        /// specialization, falls through to an empty string.
        /// </summary>
        public string SpecializedPosition
        {
            get
            {
                if (role == PlayerRole.Pitcher)
                {
                    switch (specialization)
                    {
                        case PlayerSpecialization.Starter:
                            return "SP";
                        case PlayerSpecialization.Reliever:
                            return "RP";
                    }
                }
                else if (role == PlayerRole.Batter)
                {
                    switch (specialization)
                    {
                        case PlayerSpecialization.Catcher:
                            return "C";
                        case PlayerSpecialization.Infielder:
                            return "IF";
                        case PlayerSpecialization.Outfielder:
                            return "OF";
                    }
                 }

                return string.Empty;
            }
        }

        /// <summary>
        /// Comparison methods for sorting; calling CompareTo on y with x yields descending order.
        /// Example: x at level 5 and y at level 8 gives a positive result, so y sorts first.
        /// </summary>
        public static int CompareByVisionDescending(PlayerResult x, PlayerResult y)
        {
            return y.bVisionLevel.CompareTo(x.bVisionLevel);
        }

        public static int CompareByPowerDescending(PlayerResult x, PlayerResult y)
        {
            return y.bPowerLevel.CompareTo(x.bPowerLevel);
        }

        public static int CompareByLuckDescending(PlayerResult x, PlayerResult y)
        {
            return y.bLuckLevel.CompareTo(x.bLuckLevel);
        }

        /// <summary>
        /// Descending by lastName using string.CompareTo, which compares with the current culture.
        /// </summary>
        public static int CompareByLastNameDescending(PlayerResult x, PlayerResult y)
        {
            return y.lastName.CompareTo(x.lastName);
        }

        /// <summary>
        /// Unlike the other comparers, this sorts ascending by the specialization enum's underlying
        /// value, and it does not check role.
        /// </summary>
        public static int CompareByPitcherSpezialization(PlayerResult x, PlayerResult y)
        {
            return x.specialization.CompareTo(y.specialization);
        }

        /// <summary>
        /// Descending by the sum of the three batting levels, e.g. 4+4+4 = 12 sorts ahead of 9+1+1
        /// = 11. Equal sums compare as 0, and List.Sort is not stable, so tied players keep no
        /// guaranteed order.
        /// </summary>
        public static int CompareBySumOfBatterAttributes(PlayerResult x, PlayerResult y)
        {
            var xCount = x.bVisionLevel + x.bPowerLevel + x.bLuckLevel;
            var yCount = y.bVisionLevel + y.bPowerLevel + y.bLuckLevel;

            return yCount.CompareTo(xCount);
        }

        public static int CompareBySumOfPitcherAttributes(PlayerResult x, PlayerResult y)
        {
            var xCount = x.pFocusLevel + x.pSpeedLevel + x.pLuckLevel;
            var yCount = y.pFocusLevel + y.pSpeedLevel + y.pLuckLevel;

            return yCount.CompareTo(xCount);
        }

        /// <summary>
        /// format receives firstName as {0}, lastName as {1} and jerseyNumber as {2}; for example
        /// "{1} #{2}" shows the last name and the jersey number.
        /// </summary>
        public static string GetPlayerDisplayName(PlayerResult player, string format)
        {
            return String.Format(format, player.firstName, player.lastName, player.jerseyNumber);
        }

        /// <summary>
        /// Builds a placeholder player from UnityEngine.Random, whose int Range excludes its upper
        /// bound: ability values fall in 0 to 14, jersey numbers in 0 to 98 and ids in 0 to 999.
        /// firstName, rank and appearance keep their defaults; GenerateRandomAppearance can fill in
        /// the appearance afterwards.
        /// </summary>
        public static PlayerResult CreateRandom()
        {
            PlayerResult player = new PlayerResult();

            player.battingLuck = UnityEngine.Random.Range(0, 15);
            player.battingPower = UnityEngine.Random.Range(0, 15);
            player.battingVision = UnityEngine.Random.Range(0, 15);
            player.lastName = npcLastNames[UnityEngine.Random.Range(0, npcLastNames.Count - 1)];
            player.jerseyNumber = UnityEngine.Random.Range(0, 99).ToString();
            player.pitchingFocus = UnityEngine.Random.Range(0, 15);
            player.pitchingMojo = UnityEngine.Random.Range(0, 15);
            player.pitchingSpeed = UnityEngine.Random.Range(0, 15);
            // Position values 1 to 8 are cast to the enum, and only the Pitcher value yields a
            // pitcher. global:: is needed because inside this class the bare name PlayerPosition
            // in an expression binds to the string property.
            player.primaryPosition = (PlayerPosition)UnityEngine.Random.Range(1, 9);
            player.role = (player.primaryPosition == global::PlayerPosition.Pitcher) ? PlayerRole.Pitcher : PlayerRole.Batter;
            player.id = UnityEngine.Random.Range(0, 1000);
            // One draw sets both handedness fields, so a random player bats and throws with the
            // same hand, and about 10% come out left-handed.
            player.battingHandedness = player.throwingHandedness = UnityEngine.Random.value < 0.1f ? PlayerHandedness.Left : PlayerHandedness.Right;

            // Pitchers come out about 20% starters and 80% relievers; batters keep the default
            // specialization.
            if (player.role == PlayerRole.Pitcher)
            {
                player.specialization = UnityEngine.Random.value < 0.2f ? PlayerSpecialization.Starter : PlayerSpecialization.Reliever;
            }

            return player;
        }

        /// <summary>
        /// Each appearance enum is drawn from a fixed range with an exclusive upper bound: skin
        /// tone 1 to 5, hair type 0 to 2, facial hair 0 to 4, hair color 1 to 4.
        /// </summary>
        public void GenerateRandomAppearance()
        {
            skinTone = (PlayerSkinTone)UnityEngine.Random.Range(1, 6);
            hairType = (PlayerHairType)UnityEngine.Random.Range(0, 3);
            facialHairType = (PlayerFacialHairType)UnityEngine.Random.Range(0, 5);
            hairColor = (PlayerHairColor)UnityEngine.Random.Range(1, 5);
        }

        /// <summary>
        /// Overwrites ability values, name, jersey, position, role, type and rank from the
        /// template; id, team, appearance, handedness, stats and streak are left untouched.
        /// </summary>
        public void UpdateFromLightPlayer(LightPlayerTemplate lightPlayer)
        {
            battingLuck = lightPlayer.battingLuck;
            battingPower = lightPlayer.battingPower;
            battingVision = lightPlayer.battingVision;
            firstName = lightPlayer.firstName;
            lastName = lightPlayer.lastName;
            jerseyNumber = lightPlayer.jerseyNumber;
            pitchingFocus = lightPlayer.pitchingFocus;
            pitchingMojo = lightPlayer.pitchingMojo;
            pitchingSpeed = lightPlayer.pitchingSpeed;
            primaryPosition = lightPlayer.primaryPosition;
            role = lightPlayer.role;
            playerType = lightPlayer.playerType;
            rank = lightPlayer.rank;

            // Every pitcher taken from a template becomes a starter; a batter keeps the
            // specialization it already had.
            if (role == PlayerRole.Pitcher)
            {
                specialization = PlayerSpecialization.Starter;
            }
        }

        /// <summary>
        /// Wraps the player as a player-type Item, passing PlayerName, the role label from
        /// PlayerPosition, an empty string and a fixed 1.
        /// </summary>
        public Item ToItem()
        {
            return new Item(ItemType.Player, PlayerName, PlayerPosition, string.Empty, 1);
        }
    }
}

/*
 * Subclasses AchievementProvider with no overrides, so every base default applies.
 */
using Prime31;

public class GameCenterAchievementProvider : AchievementProvider
{ 

}

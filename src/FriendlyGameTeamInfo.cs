/*
 * Per-team summary of a friendly game: score, per-inning scores, hits, errors, level and platform.
 */
using System.Collections.Generic;

public class FriendlyGameTeamInfo
{
    public long teamId;
    public int score;
    public List<int> inningsScores;
    public int hits;
    public int errors;
    public int level;
    public DevicePlatform platform;
}

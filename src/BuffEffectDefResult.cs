/*
 * Defines a buff effect for a player role with its buff type, description and display name.
 */
using Newtonsoft.Json;

using Baseball.DAO.Results;

public class BuffEffectDefResult : BaseResult
{
    public PlayerRole playerRole;
    public BuffEffectType buffEffectType;
    public BuffType buffType;
    public string description;
    public string displayName;
}

/*
 * Fills a feed entry's sender, message and relative send time from a feed message. Subclasses
 * decide through IsFromUser whether the message is the user's own, and that choice picks the color
 * for team names wrapped in ^&^ markers. After each name, the text returns to the label's own
 * color.
 */
using Baseball.DAO.Results;
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public abstract class BaseFeedEntry : MonoBehaviour
{
    [Header("Labels")]
    public UILabel senderName;
    public UILabel messageText;
    public UILabel sendTime;

    public void Init(string sender, BaseFeedMessageResult message)
    {
        if(senderName != null)
        {
            senderName.text = sender;
        }

        messageText.text = ColorTeamInMessage(message);
        sendTime.text = MessageTime(message);
    }

    public abstract bool IsFromUser(BaseFeedMessageResult message);

    private string MessageTime(BaseFeedMessageResult message)
    {
        TimeSpan sendTime = message.SentOn;
        // Spans of a day or more show days and hours, shorter ones show hours and minutes: 1 day 3
        // hours gives "1d 3hr ago", and 2 hours 5 minutes gives "2hr 5m ago".
        return sendTime.TotalDays >= 1 ? Days(sendTime) : Hours(sendTime);
    }

    private string Days(TimeSpan span)
    {
        return string.Format("{0}{1} {2} ago", span.Days, "d", HourString(span));
    }

    private string Hours(TimeSpan span)
    {
        return string.Format("{0} {1}{2} ago", HourString(span), span.Minutes, "m");
    }

    private string HourString(TimeSpan span)
    {
        // Under one hour the hour part is empty, so 5 minutes reads " 5m ago" with a leading
        // space.
        bool showHours = span.Hours >= 1;
        string hours = showHours ? span.Hours.ToString() : string.Empty;
        string hourText = showHours ? "hr" : string.Empty;

        return string.Format("{0}{1}", hours, hourText);
    }

    private string ColorTeamInMessage(BaseFeedMessageResult message)
    {
        // Each match is replaced with its own team name.
        string teamNamePattern = "\\^&\\^(.*?)\\^&\\^";                 //Searches for ^&^ Team Name ^&^

        var matchGroup = Regex.Match(message.text, teamNamePattern);
        string teamName = matchGroup.Groups[1].Value;

        // With no marker, or an empty name in the first match, the text is returned unchanged.
        if(string.IsNullOrEmpty(teamName))
        {
            return message.text;
        }
        else
        {
            string userTeamColor = "[69AB28] ";
            string otherTeamColor = "[966F00]";
            string teamNameColor = IsFromUser(message) ? userTeamColor : otherTeamColor;

            Color32 color32 = messageText.color;
            // The label's own color, wrapped as an NGUI color tag, is reinserted after each team
            // name.
            string defaultColorInHex = "[" + ColorHelper.ColorToHex(color32) + "]";


            string hexColoredMessageText = Regex.Replace(message.text, teamNamePattern, (m) =>
            {
                return teamNameColor + m.Groups[1].Value + defaultColorInHex;
            });

            return hexColoredMessageText;
        }
    }
}

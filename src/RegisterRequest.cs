/*
 * Registers a new player by sending device details and the chosen team identity to the server
 * method register, then decodes the reply into response, whose result is a RegisterResult.
 */
using Baseball.DAO.Results;
using UnityEngine;

/// <summary>
/// Device fields shared by registration calls; this class does not derive from SessionArgs, so
/// Encode adds no sid or iid to it, and platform is filled in when the object is constructed.
/// </summary>
public class RegistrationArgs {
    public string did;
    public string deviceName;
    public string deviceType;
    public string model;
    public string os;
    public string lang;
    public string platform = EnumConverter.PlatformToFeedback();
}

public class RegisterRequest : Request {
    public class Args : RegistrationArgs {
        public string teamName;
        public string teamLocation;
        public string logoSku;
        public string primaryColor;
        public string secondaryColor;
        public string startingMLBPlayer;
    }

    public class Response : ResultResponse<RegisterResult> { }

    public Response response;
    public Args args = new Args();

    public override string url {
        get { return GetMethodUrl("register"); }
    }

    public override byte[] content {
        get { return Encode(args); }
    }

    public override void Decode(WWW www) {
        Decode(www, out response);
    }
}

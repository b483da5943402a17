/// <summary>
/// Serializable shapes for the jersey service: response wrappers that each hold one named result,
/// jersey listings whose visuals are per-part URLs, and request bodies keyed by user uid with an
/// optional jersey uid and image content. The four operation wrappers all carry the same
/// OperationStatus of success flag, message and context text.
/// </summary>
[System.Serializable]
public class JerseysResponse
{
    public Jerseys GetJerseysResult;
}

/// <summary>
/// Both prices and the owned and store lists arrive together with the team and user they belong to.
/// </summary>
[System.Serializable]
public class Jerseys
{
    public int CustomJerseyPrice;
    public int CustomizeJerseyPrice;
    public UserJersey[] OwnedJerseys;
    public StoreJersey[] StoreJerseys;
    public int TeamId;
    public string UserId;
}

[System.Serializable]
public class UserJersey
{
    public string Uid;
    public int JerseyType;
    public bool PurchasedFromStore;
    public bool isDefault;
    public string ParentUid;
    public JerseyVisualsType JerseyVisuals;
}
[System.Serializable]
public class StoreJersey
{
    public int Price;

    public int Sequence;

    public string Uid;

    public JerseyVisualsType JerseyVisuals;
}

/// <summary>
/// Covers the same seven parts as JerseyImageContentDto, but as URLs rather than the content
/// strings that request bodies carry.
/// </summary>
[System.Serializable]
public class JerseyVisualsType
{
    public string JerseyUrl;
    public string JsonDataUrl;
    public string NeckUrl;
    public string PlayerFrontUrl;
    public string ShortsUrl;
    public string ShoulderUrl;
    public string ThumbnailUrl;
}

[System.Serializable]
public class JerseyImageContentDto
{
    public string Thumbnail;
    public string PlayerFront;
    public string Jersey;
    public string Shorts;
    public string Neck;
    public string Shoulder;
    public string JsonData;
}

[System.Serializable]
public class SetJerseyResults
{
    public OperationStatus SetJerseyResult;
}

[System.Serializable]
public class BuyJerseyResults
{
    public OperationStatus BuyJerseyResult;
}

[System.Serializable]
public class CustomizeJerseyResults
{
    public OperationStatus CustomizeJerseyResult;
}

[System.Serializable]
public class SaveJerseyResults
{
    public OperationStatus SaveJerseyResult;
}

[System.Serializable]
public class MarkVideoAsWatchedResults
{
    public OperationStatus MarkVideoAsWatchedResult;
}

[System.Serializable]
public class OperationStatus
{
    public bool Status;
    public string Message;
    public string ContextObject;
}

[System.Serializable]
public class HomeAwayType
{
    public string userUid;
    public int teamId;
    public string jerseyUid;
    public int jerseyType;
}

/// <summary>
/// Unlike SaveCustomJersey, this names an existing jersey uid alongside the image content.
/// </summary>
[System.Serializable]
public class CustomizeJersey
{
    public string userUid;
    public string jerseyUid;
    public JerseyImageContentDto jerseyImageContent;
}

[System.Serializable]
public class SaveCustomJersey
{
    public string userUid;
    public JerseyImageContentDto jerseyImageContent;
}

/// <summary>
/// Buying and marking a video as watched need only the user uid and one target id.
/// </summary>
[System.Serializable]
public class BuyJersey
{
    public string userUid;
    public string jerseyUid;
}

[System.Serializable]
public class MarkVideoAsWatched
{
    public string userUid;
    public string videoId;
}

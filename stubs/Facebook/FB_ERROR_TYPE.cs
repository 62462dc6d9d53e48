// Stand-in for the Facebook SDK's helper (FBHelper): why a Facebook request failed.
public enum FB_ERROR_TYPE
{
    NONE,
    LOGIN_FAILED,
    NOT_LOGGED_IN,
    PROFILE_FAILED,
    NO_RECIPIENT,
}

// Stand-in for the PriveLio framework (PriveLio): the framework's preferences class. The game only
// names it (BankItem.cs aliases it as TPPlayerPrefs) and calls nothing on it; the game's settings
// go through UnityEngine.PlayerPrefs.
namespace PriveLio
{
    public static class PlayerPrefs2
    {
    }
}

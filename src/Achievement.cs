/// <summary>
/// The names are the statistics backends' achievement names. The order is the index into saved
/// achievement arrays, so new values go at the end and existing ones never move.
/// </summary>
public enum Achievement
{
    LibraryAccess,
    Typefighters,
    Fanboy,
    TypingTour,
    TourDeForce,
    FlawlessTyping,
    ClashOfTitans,
    ThatWasClose,
    HeroVsZero,
    SocialTyper,
    CrossPlayer,
    HyperTyper,
    Twitch,
    Psychic,
    PowerTyper,
    Inferno,
    ElonMusk,
    Heavy,
    Alphabet,
    TrueColors,
    Overkill
}

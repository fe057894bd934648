/// <summary>
/// Twenty-three sound identifiers numbered from zero in declaration order, so SFX_3GOAL0 through
/// SFX_3GOAL9 take zero to nine and SFX_TIRE is twenty-two.
/// </summary>
public enum SoundType
{
    SFX_3GOAL0,
    SFX_3GOAL1,
    SFX_3GOAL2,
    SFX_3GOAL3,
    SFX_3GOAL4,
    SFX_3GOAL5,
    SFX_3GOAL6,
    SFX_3GOAL7,
    SFX_3GOAL8,
    SFX_3GOAL9,
    SFX_noise,
    SFX_Back,
    SFX_PERFECT,
    SFX_Key,
    SFX_WALLSMALLTURN,
    SFX_ECHO,
    SFX_VOICEROBOT,
    SFX_BUTTON,
    SFX_BUTTON_PRESS,
    SFX_DOOR,
    SFX_FLIP,
    SFX_ROTATE90,
    SFX_TIRE,
}

/// <summary>
/// Eight music identifiers, numbered zero to seven in declaration order.
/// </summary>
public enum MusicType { Menu, InGame1, InGame2, InGame3, InGame4, InGame5, InGame6, GoodJob }

/// <summary>
/// The skin skip choices. The values are the ints that GameController.OnSkipForFreePress and the
/// skip pop-up's buttons use: 1 is the Facebook check.
/// </summary>
public enum SkipType
{
    Money = 0,
    FaceBook = 1,
    FreeSkin = 2
}

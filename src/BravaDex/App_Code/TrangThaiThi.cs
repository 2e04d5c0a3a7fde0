/// <summary>
/// Four named states with values 0, 1, 2 and 4; 3 is unassigned.
/// </summary>
public enum TrangThaiThi
{
    Alow = 0,
    Logined = 1,
    OKOpenKey = 2,
    Completed = 4
}

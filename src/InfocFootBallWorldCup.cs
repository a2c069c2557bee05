/// <summary>
/// World cup
/// </summary>
public class InfocFootBallWorldCup : InfocActivity
{
    /// <summary>
    /// Entrance to display the page - home icon
    /// </summary>
    public const int Entrance_HomeIcon = 301;

    /// <summary>
    /// Entrance to display the page - automatic display
    /// </summary>
    public const int Entrance_AutomaticDisplay = 302;

    /// Activity page action - page display

    /// <summary>
    /// The user page behavior -page display
    /// </summary>
    public const int ActivityPageAction_PageDisplay = 301;

    /// <summary>
    /// The user page behavior - button [Recharge Card Prepaid First Storage Free Re-Cards]
    /// </summary>
    public const int ActivityPageAction_ButtonPay = 302;

    /// <summary>
    /// The user page behavior - button [Re-Pai]
    /// </summary>
    public const int ActivityPageAction_Preview = 303;

    /// <summary>
    /// The user page behavior - button [Garage activity to pay]
    /// </summary>
    public const int ActivityPageAction_ButtonPayGarage = 304;

    /// <summary>
    /// Activity access - successful
    /// </summary>
    public const int ActivityStatus_ReceiveSuccess = 301;

    /// <summary>
    /// Activity access - failure
    /// </summary>
    public const int ActivityStatus_ReceiveFaile = 302;

    /// <summary>
    /// Constructor
    /// </summary>
    public InfocFootBallWorldCup():base()
    { 
    }
}

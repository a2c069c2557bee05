using UnityEngine;


/// <summary>
/// Payment activity
/// </summary>
public class InfocPayActivity : InfocActivity
{
    /// <summary>
    /// Entrance to display the page - home icon
    /// </summary>
    public const int Entrance_HomeIcon = 101;

    /// <summary>
    /// Entrance to display the page - automatic display
    /// </summary>
    public const int Entrance_AutomaticDisplay = 102;

    /// <summary>
    /// Entrance to display the page - garage view
    /// </summary>
    public const int Entrance_GarageView = 103;

    /// Activity page action - page display

    /// <summary>
    /// The user page behavior - page display
    /// </summary>
    public const int ActivityPageAction_PageDisplay = 101;

    /// <summary>
    /// The user page behavior - button [Pernal charge prepaid first storage 管 rental]
    /// </summary>
    public const int ActivityPageAction_ButtonRecharge = 102;

    /// <summary>
    /// The user page behavior - button [Re-]
    /// </summary>
    public const int ActivityPageAction_ButtonLater = 103;

    /// <summary>
    /// The user page behavior - button [Receive rewards Get]
    /// </summary>
    public const int ActivityPageAction_ButtonReward = 104;

    /// <summary>
    /// The user page behavior - button [garage pay]
    /// </summary>
    public const int ActivityPageAction_ButtonPay = 105;

    /// <summary>
    /// Activity received - success
    /// </summary>
    public const int ActivityStatus_ReceiveSuccess = 101;

    /// <summary>
    /// Activity received - failure
    /// </summary>
    public const int ActivityStatus_ReceiveFaile = 102;

    /// <summary>
    /// Activity received - no eligibility
    /// </summary>
    public const int ActivityStatus_NoEligibility = 103;

    /// <summary>
    /// Activities activity - activity failure
    /// </summary>
    public const int ActivityStatus_ActivityFailure = 104;

    /// <summary>
    /// Activity received - version is not correct
    /// </summary>
    public const int ActivityStatus_VersionIsNotCorrect = 105;

    /// <summary>
    /// Constructor
    /// </summary>
    public InfocPayActivity():base()
    { 
    }
}

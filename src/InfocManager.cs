using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Infoc manager
/// </summary>
public class InfocManager : Singleton<InfocManager>
{
    private Dictionary<InfocType, InfocBase> _infocMapping;

    /// <summary>
    /// Infoc manager constructor
    /// </summary>
    public InfocManager() : base()
    {
    }

    /// <summary>
    /// Initializes initial infoc manager
    /// </summary>
    public override void OnSingletonInit()
    {
        base.OnSingletonInit();

        // Each report type owns one long-lived table object, so repeated uploads of a type reuse
        // the same data holder.
        _infocMapping = new Dictionary<InfocType, InfocBase>
        {
            {InfocType.PayActivity, new InfocPayActivity()},
            {InfocType.Connection, new InfocConnection()},
            {InfocType.DropItem, new InfocPartsDrop()},
            {InfocType.CarPart, new InfocCarPart()},
            {InfocType.Economy, new InfocEconomy()},
            {InfocType.Report, new InfocReport()},
            {InfocType.Room, new InfocRoom()},
            {InfocType.SignIn, new InfocSignIn()},
            {InfocType.SpecialOffer, new InfocSpecialOffer()},
            {InfocType.ErrorReprot, new InfocErrorReport()},
            {InfocType.FootBallWorldCup, new InfocFootBallWorldCup()},
            {InfocType.NetCheckReport, new InfocNetCheckReport()},
            {InfocType.HotUpdate, new InfocHotUpdate()},
            {InfocType.Training, new InfocTraining()},
			{InfocType.CheckAllOKDelay, new InfocCheckGameDelay()}

        };
    }

    /// <summary>
    /// Infoc upLoad
    /// </summary>
    /// <param name='type'>
    /// The tables to be uploaded the type of Infoc
    /// </param>
    /// <param name='args'>
    /// Infoc in the table corresponding to the data
    /// </param>
    public void InfocUpLoad(InfocType type, params object[] args)
    {
        InfocBase infoc = null;
        // A type missing from the mapping is dropped silently rather than throwing, and so is every
        // report while the native helper does not exist (SetInfocDatas reads its network type), as
        // in the interstitial ads path.
        if (InfocNativeUtil.Instance != null && _infocMapping.TryGetValue(type, out infoc))
        {
            // Arguments must match the table's key order, since the table object pairs them by
            // position.
            infoc.SetInfocDatas(args);
            InfocNativeUtil.Instance.uploadInfoCData(
                infoc.TableName,
                string.Join("&", infoc.GetInfocDatas()));
        }
    }
}

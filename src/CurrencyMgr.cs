/*
 * Keeps two BigNumber balances, ordinary gold and a second one picked by GoldType, and lets
 * callers add to, spend from or check either. Init must run first because it creates both
 * balances, and each successful change sends a message.
 */
using UnityEngine;
using DG.Tweening;

public class CurrencyMgr : Singleton<CurrencyMgr>
{

    #region 金币
    //金币数量
    private const int DEFAULT_GOLD = 30000;

    //金币储存名字
    private const string CURRENT_NAME = "CURRENT_NAME";
    private BigNumber m_currentGold;
    public BigNumber CurrentGold {
        get {
            return m_currentGold;
        }
    }

    private const string SUPER_NAME = "SUPER_NAME";
    private BigNumber m_superGold;
    public BigNumber SuperGold {
        get {
            return m_superGold;
        }
    }
    #endregion
    public void Init () {
        // Each balance is built from its storage-name constant and a starting amount: 30000 for
        // gold, 0 for the second balance.
        m_currentGold = new BigNumber (CURRENT_NAME, DEFAULT_GOLD);
        m_superGold = new BigNumber (SUPER_NAME, 0);
        InitMsg ();
    }

    public void Clear () {
        ClearMsg ();
    }

    private void InitMsg () {

    }

    private void ClearMsg () {}

    #region 
    public void AddGold (BigNumber addGold, GoldType type = GoldType.Gold) {
        BigNumber tmpZeroNum = new BigNumber(null, 0);
        BigNumber tmpGold = type == GoldType.Gold ? CurrentGold : SuperGold;
        // Only strictly positive amounts are added, so zero or a negative amount changes nothing
        // and sends no message.
        if (addGold.IsBiggerAndNotEquals(tmpZeroNum))
        {
            if (tmpGold ==null)
            {
                return;
            }
            tmpGold.Add(addGold);
            GoldChange(type);
        }
    }

    public bool MinusGold (BigNumber minusGold, GoldType type = GoldType.Gold) {
        BigNumber tmpGold = type == GoldType.Gold ? CurrentGold : SuperGold;
        // Spending fails only when the amount is strictly larger than the balance, so spending
        // exactly 500 from 500 is allowed.
        if (minusGold.IsBiggerAndNotEquals(tmpGold)) {
            return false;
        }
        tmpGold.Minus (minusGold);
        GoldChange (type);
        return true;
    }

    public bool IsEnoughGold (BigNumber minusGold, GoldType type = GoldType.Gold) {
        BigNumber tmpGold = type == GoldType.Gold ? CurrentGold : SuperGold;
        return !minusGold.IsBiggerAndNotEquals (tmpGold);
    }

    private void GoldChange (GoldType type) {
        // Any type other than Gold is reported as a diamond change.
        Send.SendMsg (type == GoldType.Gold ? SendType.GoldChange : SendType.DiamondChange);
    }
    #endregion
}

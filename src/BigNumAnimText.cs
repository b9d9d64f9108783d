/*
 * A Text label that shows a BigNumber after a head string and counts it up toward a target over
 * several frames. SetTarget either jumps straight to the new value or starts a climb that Update
 * advances each frame until it reaches the target.
 */
using UnityEngine;
using UnityEngine.UI;


public class BigNumAnimText : Text
{
    private string headStr = "";
    private float showMoneyAddLerpRatio = 0.05f;
    private BigNumber curValue = new BigNumber();
    private BigNumber targetValue = new BigNumber();
    private BigNumber showValue = new BigNumber();
    private BigNumber lastValue = new BigNumber();
    private bool skipAnim = true;
    private BigNumber skipNumLimit = new BigNumber(3d);

    protected override void OnDisable()
    {
        base.OnDisable();
        // Makes the next SetTarget jump instead of climbing from a stale value.
        skipAnim = true;
    }

    public void SetHeadStr(string _headStr)
    {
        headStr = _headStr;
    }

    public void SetTarget(BigNumber _targetValue)
    {
        // Drops, equal values and rises of at most 3 snap instantly, e.g. current 10 to target 12.
        if(_targetValue <= curValue || _targetValue - curValue <= skipNumLimit)
        {
            skipAnim = true;
        }

        if (skipAnim)
        {
            lastValue.SetNumber(_targetValue);
            curValue.SetNumber(_targetValue);
            targetValue.SetNumber(_targetValue);

            skipAnim = false;
            Texthandle();
            return;
        }

        lastValue.SetNumber(curValue);
        targetValue = _targetValue;
    }

    // Update is called once per frame
    void Update()
    {
        if (curValue >= targetValue || skipAnim)
            curValue.SetNumber(targetValue);
        else
        {
            // Steps by 5% of the target rather than of the gap, so a climb from zero to 1000 takes
            // about 20 frames at 50 each.
            curValue += targetValue * showMoneyAddLerpRatio;

            if (curValue > targetValue)
                curValue.SetNumber(targetValue);
        }

        Texthandle();
    }

    private void Texthandle()
    {
        text = headStr + curValue.ToRoundString();
    }
}

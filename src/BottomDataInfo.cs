using UnityEngine;
public enum BottomDataType
{
	Rest = 1,
	NonMoney = 2,
	IsOpen = 3,
	NotOpen = 4,
    NoStation = 5,
}
/// <summary>
/// Factory that builds the bottom data for a given station ID.
/// </summary>
public abstract class BottomDataInfoCreator
{
	public abstract BottomDataInfo CreateBottomDataInfo(int _stationID);

}

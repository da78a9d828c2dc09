/*
 * Lazily created singleton that keeps the hard-currency balance in a PersistentStore. Spend and
 * Earn read the stored amount, write the new total and then raise BalanceChangedEvent. The first
 * construction grants the startup amount when no balance key exists yet.
 */
using System;
using EVDAFEN;
using UnityEngine;

public class HardCurrencyManager {
	
	private const string HCStorageKey = "HardCurrency";
	private const string HCInstanceKey = "HCLocal";

	private static HardCurrencyManager _instance;

	public System.Action BalanceChangedEvent;
	
	private PersistentStore _storage;

	public HardCurrencyManager()
	{
		_storage = PersistentStore.GetInstance(HCInstanceKey);

		CheckForInitialHardCurrency( );
	}

	public static HardCurrencyManager Instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = new HardCurrencyManager();
			}
			
			return _instance;
		}
	}

	public int Amount
	{
		get { return _storage.GetInt(HCStorageKey); }
	}

	public bool Spend( int pAmount )
	{
		// Refuses the spend and leaves the balance unchanged when the amount exceeds it; spending
		// exactly the balance leaves 0.
		if (pAmount > Amount)
		{
			return false;
		}

		_storage.Set( HCStorageKey, Amount -  pAmount );

		if (BalanceChangedEvent != null) BalanceChangedEvent();
		
		
		return true;
	}

	public void Earn( int pAmount )
	{
		int Amt = Amount + pAmount;
		_storage.Set( HCStorageKey, Amt );

		if (BalanceChangedEvent != null) BalanceChangedEvent();
	}

	private void CheckForInitialHardCurrency( )
	{
		// Only a missing key (null) triggers the startup grant, so a player who has spent down to
		// 0 gets nothing again.
		object CheckValue = _storage.Get( HCStorageKey );

		if ( CheckValue == null )
		{
			Earn( CustomBuildVariables<CustomBuildVars>.Instance.StartupHC );
			Debug.Log( "No values found for player, awarding startup hard currency" );
		}
		else
		{
			Debug.Log( "HC already found for player. No more cash awarded" );
		}
	}
}

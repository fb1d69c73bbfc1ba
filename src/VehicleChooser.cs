using UnityEngine;

public class VehicleChooser : MonoBehaviour {
	public MainMenu mainMenu;						// MainMenu

	public GameObject btn_select;					// select vehicle button
	public GameObject btn_share_unlock;				// unlock vehicle when pressed
	public GameObject txt_comingsoon;				// display "coming soon" test if vehicle is not yet available
	public GameObject btn_purchase;					// purchase button
	
	[HideInInspector]
	public int currVehicle;							// current vehicle selected

	private GameObject vehicle;						// one vehicle instance
	private ShowroomVehicle showroom_vehicle;		// vehicle script to display vehicle information
	public Transform vehicle_spawn_pos;				// vehicle spawn position in the 3D level

	public UILabel val_xptounlock;					// val: xp
	public UILabel txt_xptounlock;					// txt: xp
	public UILabel val_coinstounlock;				// val: coins
	public UILabel val_seats;						// val: seats
	public UILabel val_horsepower;					// val: hp
	public UILabel val_torque;						// val: torque
	public UILabel val_weight;						// val: weight

	public GameObject container_bottom;				// bottom container including purchase button etc
	public GameObject container_ad;					// bottom container for 'watch video to unlock'

	/// <summary>
	/// Start adds one to this, giving 18 slots. Slots 0..16 are buses and slot 17 is the ad slot.
	/// </summary>
	private int totVehicles = 17;					// total amount of vehicles. used as reference only. do the real calculation in the Start() method.


	// create vehicle chooser
	private void Start() 
	{
		totVehicles++;											// CHANGE THIS AMOUNT ACCORDING TO NUMBERS OF VEHICLES !!!
		currVehicle = Level.GetVehicle();						// vehicle selected
		// Loads a Resources prefab named bus plus the index, so every index below totVehicles-1
		// needs a matching prefab.
		vehicle = (GameObject) Instantiate(Resources.Load("Vehicles_Garage/bus" + currVehicle.ToString()),vehicle_spawn_pos.position,vehicle_spawn_pos.rotation);	// create instance of vehicle
		vehicle.transform.parent = vehicle_spawn_pos;						// child of Vehicle3D, where we are
		showroom_vehicle = vehicle.GetComponent<ShowroomVehicle>();			// get showroom vehicle script
		ChangeVehiclePrice();
		UpdateInfoPanel();
		FBCheck();
	}

	// change vehicle, forward and back. (direction_right == true -> forward)
	public void ChangeVehicle(bool direction_right)
	{
		// The old instance is destroyed before the ad slot check. On the ad slot, vehicle and
		// showroom_vehicle still point to the destroyed bus.
		Destroy(vehicle);							// destroy current instance
		if (direction_right) {
			currVehicle = (currVehicle + 1) % totVehicles;
		} else {
			currVehicle = mod(currVehicle-1, totVehicles);
		}

		// The last index has no bus prefab and shows the watch-ad container instead.
		if (currVehicle == totVehicles-1) {			// if on last vehicle, it is a container to watch ad
			btn_purchase.SetActive(false);
			btn_select.SetActive(false);
			btn_share_unlock.SetActive(false);
			container_bottom.SetActive(false);
			container_ad.SetActive(true);
		} else {

			vehicle = (GameObject) Instantiate(Resources.Load("Vehicles_Garage/bus" + currVehicle.ToString()),vehicle_spawn_pos.position,vehicle_spawn_pos.rotation);
			vehicle.transform.parent = vehicle_spawn_pos;
			showroom_vehicle = vehicle.GetComponent<ShowroomVehicle>();		
			container_bottom.SetActive(true);
			container_ad.SetActive(false);
			UpdateInfoPanel();
			ChangeVehiclePrice();
			FBCheck();
		}
	}

	// choose a new vehicle
	public void SelectVehicle() 
	{
		Level.SetVehicle(currVehicle);
	}

	// fb share unlock
	private void FBCheck() 
	{
		// Once a share unlock is recorded, the share button never shows again for any vehicle.
		if (Level.GetFbShareUnlockVehicle() == 1) {					// don't ask for unlock IF it has been unlocked
			btn_share_unlock.SetActive(false);
		} else if (currVehicle == 1)								// vehicle 1 can be unlocked by sharing to FB
		{
			if (Level.GetTotalXP() >= XpToUnlock(1)) {				// don't ask for unlock if unlocked already
				btn_share_unlock.SetActive(false);
			} else {
				btn_share_unlock.SetActive(true);
				// On vehicle 1 the share button replaces the purchase button while it is still
				// locked.
				btn_purchase.SetActive(false);
			}
		} else {													// not vehicle 1
			btn_share_unlock.SetActive(false);
		}
	}

	// vehicle 1 is clicked to unlock when shared to FB
	public void FbSharedToUnlock() 
	{
		btn_share_unlock.SetActive(false);									// remove button after one use
		Level.SetFbShareUnlockVehicle(1);
		// This marks vehicle 1 as purchased, so XpToUnlock and CoinsToUnlock return 0 for it
		// afterward.
		Level.SetPurchasedVehicle(1, 1);									// set vehicle as unlocked
		ChangeVehiclePrice();												// value: unlocked
		btn_select.SetActive(true);											// make available for selection
	}

	// 'garage' info panel to see specifications - hp, weight etc
	private void UpdateInfoPanel() 
	{
		val_horsepower.text = showroom_vehicle.hp.ToString() + " HP";
		val_torque.text = showroom_vehicle.torque.ToString() + " NM";
		val_weight.text = showroom_vehicle.weight .ToString() + "KG";
		val_seats.text = showroom_vehicle.seats.ToString();
	}

	// vehicle's price: in coins and license plate 
	public void ChangeVehiclePrice() 
	{
		txt_xptounlock.text = Localization.Get("xptounlock");

		// Enough XP or a purchase (which makes the requirement 0) both count as unlocked. The
		// coins label is only updated while the vehicle is locked, so an older value can remain on
		// screen.
		if (Level.GetTotalXP() >= XpToUnlock(currVehicle)) { 	// if can select vehicle because enough xp
			val_xptounlock.text = Localization.Get("unlocked"); 
			val_xptounlock.color = Color.green;
		} else {
			// The "#,###" format gives, for example, 150000 as "150,000" in the current culture.
			val_xptounlock.text = XpToUnlock(currVehicle).ToString("#,###") + " XP";
			val_xptounlock.color = Color.red;
			val_coinstounlock.text = CoinsToUnlock(currVehicle).ToString();
		}

		if (Level.GetTotalXP() >= XpToUnlock(currVehicle)) {		// if can select vehicle because enough xp
			btn_select.SetActive(true);
			btn_purchase.SetActive(false);
		} else {
			btn_select.SetActive(false);
			btn_purchase.SetActive(true);
		}

		txt_comingsoon.SetActive(false);

		
		// The coming-soon check runs last so it overrides both the select and purchase buttons.
		if (IsComingSoon(currVehicle)) {							// can't select vehicle because it's coming soon
			btn_select.SetActive(false);
			btn_purchase.SetActive(false);
			txt_comingsoon.SetActive(true);
		}
		
	}

	// vehicle has been purchased in the store. can select now. not yet added XP, so also change color from red to green
	public void UpdateGUIPurchasedVehicle()
	{
		ChangeVehiclePrice();
		btn_select.SetActive(true);
		btn_purchase.SetActive(false);
		UpdateInfoPanel();
	}

	// buy vehicle  - purchase vehicle by coins
	public void UnlockWithCoins() 
	{		
		// Coins can be spent only while the vehicle is neither purchased nor reachable by XP.
		if ( Level.GetPurchasedVehicle(currVehicle) == 0 && (Level.GetTotalXP() < XpToUnlock(currVehicle) ) ) { // if can buy by coins
			if (Level.GetMoney() >= CoinsToUnlock(currVehicle) ) { 		// if enough coins
				int price = CoinsToUnlock(currVehicle);		// price in coins
				// Money is deducted before the vehicle is marked purchased. The second
				// ChangeVehiclePrice call updates the display for the new purchased state.
				Level.SetMoney(Level.GetMoney()-price);
				ChangeVehiclePrice();
				mainMenu.RefreshStats();
				Level.SetPurchasedVehicle(currVehicle, 1); 	// set in table as unlocked
				ChangeVehiclePrice();

			} else {											// not enough coins. display error
				mainMenu.container_notenough_coins.SetActive(true);
			}
		}
	}

	// update license plate for current vehicle
	public void UpdateLicensePlate() 
	{

	}

	// is vehicle coming soon
	private bool IsComingSoon(int v) 
	{
		return false;
	}

	// get amount of xp to unlock current vehicle v
	private int XpToUnlock(int v) {
		int XP = 0;

		// This checks currVehicle, not v, so purchase status always comes from the vehicle
		// currently on show.
		if ( Level.GetPurchasedVehicle(currVehicle) == 1) {	// if vehicle purchased, then don't return a value > 0
			XP = 0;
		} else {
			switch(v) {
			case 0:
				// Vehicle 0 needs -10000 XP, so any total of -10000 or more unlocks it.
				XP = -10000;
				break;
			case 1:
				// Vehicle 1 needs 5000 XP until it has been shared, and 0 after that.
				if (Level.GetFbShareUnlockVehicle() == 0) {
					XP = 5000;
				} else {
					XP = 0;
				}
				break;
			case 2:
				XP = 10000;
				break;
			case 3:
				XP = 20000;
				break;
			case 4:
				XP = 30000;
				break;
			case 5:
				XP = 40000;
				break;
			case 6:
				XP = 50000;
				break;
			case 7:
				XP = 75000;
				break;
			case 8:
				XP = 80000;
				break;
			case 9:
				XP = 90000;
				break;
			case 10:
				XP = 100000;
				break;
			case 11:
				XP = 125000;
				break;
			case 12:
				XP = 150000;
				break;
			case 13:
				XP = 175000;
				break;
			case 14:
				XP = 200000;
				break;
			case 15:
				XP = 225000;
				break;
			case 16:
				XP = 250000;
				break;
			case 17:
				XP = 275000;
				break;
			case 18:
				XP = 300000;
				break;
			case 19:
				XP = 325000;
				break;
			// Indices 20..22 and anything above 25 fall to the default case.
			case 23:
				XP = 350000;
				break;
			case 24:
				XP = 750000;
				break;
			case 25:
				XP = 1000000;
				break;
			default:
				XP = 350000;
				break;
			}
		}

		return XP;
	}


	// get amount of coins to unlock vehicle by purchasing in the store
	private int CoinsToUnlock(int v) {
		int COINS = 0;

		// This checks currVehicle, not v, the same as XpToUnlock.
		if ( Level.GetPurchasedVehicle(currVehicle) == 1) {	// if vehicle purchased, then don't return a value > 0
			COINS = 0;
		} else {
			switch(v) {
			case 0:
				COINS = 0;
				break;
			case 1:
				if (Level.GetFbShareUnlockVehicle() == 0) {
					COINS = 0;
				} else {
					COINS = 0;
				}
				break;
			case 2:
				COINS = 50;
				break;
			case 3:
				COINS = 100;
				break;
			case 4:
				COINS = 125;
				break;
			case 5:
				COINS = 150;
				break;
			case 6:
				COINS = 180;
				break;
			case 7:
				COINS = 195;
				break;
			case 8:
				COINS = 200;
				break;
			case 9:
				COINS = 240;
				break;
			case 10:
				COINS = 280;
				break;
			case 11:
				COINS = 300;
				break;
			case 12:
				COINS = 315;
				break;
			case 13:
				COINS = 350;
				break;
			case 14:
				COINS = 380;
				break;
			case 15:
				COINS = 400;
				break;
			case 16:
				COINS = 400;
				break;
			case 17:
				COINS = 400;
				break;
			case 18:
				COINS = 400;
				break;
			case 19:
				COINS = 400;
				break;
			case 23:
				COINS = 400;
				break;
			case 24:
				COINS = 400;
				break;
			case 25:
				COINS = 400;
				break;
			default:
				COINS = 100;
				break;
			}
		}
		return COINS;
	}

	// extensive modulo operator for negative numbers
	private int mod(int x, int m) {
		return (x%m + m) % m;
	}

}

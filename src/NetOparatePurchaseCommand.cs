/*
 * Works out car upgrade and skin prices and player XP levels from the shared "cars",
 * "CarUpgradeManager", "SkinTypes" and "experienceLevels" config, then uses them in three purchase
 * handlers. Each handler loads the cache with readJson, refreshes the car's cached prices through
 * addSpecialCarInfo, and changes coins or diamonds and the car data. It then answers the callback
 * with the economy and writes the cache back with writeJson. Upgrade prices from getUpgradePrice
 * are split across stat types and tiers so that the tiers of every type together add up to the
 * car's totalPrice, before rounding.
 */
using SimpleJson;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NetOparatePurchaseCommand  : Singleton<NetOparatePurchaseCommand> {

	public NetOparatePurchaseCommand()
	{

	}
		
	/// <summary>
	/// Maps stat indices 0 to 4 to the key prefixes used in the config; any other index gives an
	/// empty prefix, so lookups fall back to the bare "PriceMultiplier" or "Count" keys.
	/// </summary>
	public string getTypeString(int nType)
	{
		switch (nType) {
		case 0:
			return "speed";
		case 1:
			return "acceleration";
		case 2:
			return "handling";
		case 3:
			return "nitro";
		case 4:
			return "offroad";
		}

		return string.Empty;
	}

	/// <summary>
	/// Price curve that is mostly quadratic with a small linear part; getY(0) is 0 and getY(1) is
	/// 1, and for example getY(0.5) = 0.2125 + 0.075 = 0.2875.
	/// </summary>
	public double getY(double xValue)
	{
		double y1 = Math.Pow(xValue, 2);
		double y2 = xValue;
		return y1 * 0.85 + y2 * 0.15;
	}

	/// <summary>
	/// Splits the car's totalPrice among stat types by (count × multiplier), then splits each
	/// type's share over its tiers: half as a flat amount per tier and half along getY. Example:
	/// totalPrice 10000 with five types of 5 tiers and multiplier 1 gives ceofSum 25, a type share
	/// of 2000 and xSum 1.96875. The flat part is 200 per tier and the curve part is 507.94 × getY,
	/// so tier 0 costs 200 and tier 4 costs 707.94, rounded up to 750. Returns 0 when type is
	/// outside upgrades or the upgrade settings are missing.
	/// </summary>
	public double getUpgradePrice(string carname, int type, int[] upgrades)
	{
		SimpleJson.JsonObject carObj = CloudPlayerPrefs.SharedInstance.GetJson("cars");
		SimpleJson.JsonObject myCarObj = carObj.GetJson(carname);

		if (upgrades.Length <= type) {
			return 0.0;
		}

		SimpleJson.JsonObject trackObj = CloudPlayerPrefs.SharedInstance.GetJson("CarUpgradeManager");
		if (trackObj == null) {
			return 0.0;
		}

		if (!trackObj.ContainsKey ("settings")) {
			return 0.0;
		}

		SimpleJson.JsonObject settingObj = trackObj.GetJson ("settings");

		// The level indexes the curve, so x runs from 0 at the first purchase to 1 at the last
		// tier.
		long upgradeLevel = upgrades [type]; 	// current (tier - 1)
		long totalPrice = myCarObj.GetInt ("totalPrice", 0);

		double ceofSum = 0;
		double currentTypeCoef = 1;
		int currentTypeUpGrade = 5;

		// Defaults of multiplier 1 and count 5 apply when the car or settings omit a key, so every
		// type still has a weight in ceofSum.
		for (int i = 0; i < upgrades.Length; i++) {
			string autProperty = getTypeString (i);
			double priceScalar = 1;
			if (settingObj.ContainsKey (autProperty + "PriceMultiplier")) {
				priceScalar = settingObj.GetDouble (autProperty + "PriceMultiplier", 0);
			}
			int upgradeCount = 5;
			if (myCarObj.ContainsKey (autProperty + "Count")) {
				upgradeCount = myCarObj.GetInt (autProperty + "Count", 0);
			}
			ceofSum += upgradeCount * priceScalar;

			if (i == type) {
				currentTypeCoef = priceScalar;
				currentTypeUpGrade = upgradeCount;
			}
		}

		double basePrice_S = totalPrice / ceofSum;
		double basePrice_P = currentTypeUpGrade * currentTypeCoef * basePrice_S;

		double xSum = 0;
		// Samples getY at evenly spaced points over the tiers; dividing by xSum makes the curve
		// part of all tiers add up to half of basePrice_P.
		for (int i = 0; i < currentTypeUpGrade; i++) {
			xSum += getY (i / (double)(currentTypeUpGrade - 1));
		}

		double basePrice1UPGrade = basePrice_P / (double)currentTypeUpGrade / 2;
		double basePrice2UPGrade = currentTypeUpGrade * basePrice1UPGrade / xSum;
		double finalPrice = basePrice1UPGrade + basePrice2UPGrade * getY (upgradeLevel / (double)(currentTypeUpGrade - 1));

		// Rounds up to a multiple of 50, so the result is always a whole number and its text
		// parses as an int in the callers.
		int ceilNum = 50;
		finalPrice = System.Math.Ceiling(finalPrice / ceilNum) * ceilNum;
			
		return finalPrice;
	}

	/// <summary>
	/// Makes sure cars holds an entry for carName with current skin and upgrade prices. An existing
	/// entry has its skin prices and the five upgrade prices recomputed from its current upgrades.
	/// Otherwise a new entry is built, its list index is set to the car's position in the "cars"
	/// config, and the entry is added.
	/// </summary>
	public void addSpecialCarInfo(Dictionary<string, carinfo> cars, string carName)
	{
		SimpleJson.JsonObject carObj = CloudPlayerPrefs.SharedInstance.GetJson("cars");
		SimpleJson.JsonObject myCarObj = carObj.GetJson(carName);
		SimpleJson.JsonObject carSkins = myCarObj.GetJson("skins");

		if (cars.ContainsKey (carName)) {
			carinfo oneCar = cars [carName];
			Dictionary<string, object>  carskinOne = oneCar.skinPrice;

			bool isFinish = false;
			if (!isFinish) {
					foreach (var skinType in carSkins)
					{
						var skin = skinType.Key;
						var price = getSkinPrice(skin, carName);

						carskinOne [skin] = price._price;
					}

					for (int type = 0; type < 5; type++) {
						// Prices are stored for each type at the car's current level, so
						// OparateUpGradeCar charges this cached value before raising the level.
						oneCar.upgradePrices[type] = Int32.Parse (getUpgradePrice (carName, type, oneCar.upgrades).ToString ());
					}
			}

			return;
		}
			
		carinfo chest = new carinfo ();

		// 进行初始化
		chest.init();

		for (int type = 0; type < 5; type++) {
			chest.upgradePrices [type] = Int32.Parse (getUpgradePrice (carName, type, chest.upgrades).ToString ());
		}

		// 列表位置
		int indexCar = 0;
		// listIndex follows the enumeration order of the "cars" object; a name that is not found
		// leaves it at 0.
		foreach (var skinType in carObj) {
			var key = skinType.Key;
			if (key == carName) {
				chest.listIndex = indexCar;
				break;
			}
			indexCar++;
		}

		chest.name = carName;

		foreach (var skinType in carSkins) {
			var skin = skinType.Key;
			var price = getSkinPrice (skin, carName);

			chest.skinPrice.Add (skin, price._price);
		}


		cars.Add (carName, chest);
	}
		
	/// <summary>
	/// Charges the cached price for the car's current level of that type, raises the level by one
	/// and then stores the price of the next level. upg and newPrice are the car's own arrays, so
	/// the changes go straight into the cached car info.
	/// </summary>
	public void OparateUpGradeCar(string command, JsonObject param, Action<Backend.JsonResponse> callback)
	{
		NetCacheDataManager.Instance.readJson("OparateUpGradeCar");

		string carname = param.GetString("car", string.Empty);
		int  type = param.GetInt("type", 0);

		addSpecialCarInfo (NetCacheDataManager.Instance.getCarInfoDic (), carname);

		var car = NetCacheDataManager.Instance.getCarInfoByName (carname);

		int[] upg = car.upgrades;
		upg[type] += 1;

		int[] newPrice = car.upgradePrices;

		int coins = NetCacheDataManager.Instance.getCoins();

		// 直接升级
		coins -= newPrice[type];

		NetCacheDataManager.Instance.setCoins(coins);

		// Recomputed after the increment, so it is the price the next purchase of this type will
		// charge.
		double upgradePrice = getUpgradePrice (carname, type, upg);
		newPrice [type] = Int32.Parse (upgradePrice.ToString ());

		JsonObject boxResultObj = new JsonObject();
		boxResultObj.Add("economy", NetCacheDataManager.Instance.getEconomyJsonObject());
		var content = boxResultObj.ToString();
		// The round trip through text gives a separate copy of the economy, so adding "status"
		// never touches the cached object.
		var jsonResult = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(content);

		jsonResult.Add("status", "ok");

		callback.Invoke(new Backend.JsonResponse(jsonResult, command, 200));

		NetCacheDataManager.Instance.writeJson(false, "OparateUpGradeCar");
	}

	/// <summary>
	/// Price and currency type of a skin. Free skins cost 0, and a car or skin absent from config
	/// gives 500 as a "common" skin. Otherwise the base is 0.5 × 1.35 × floor((100 + 100 ×
	/// (carIndex+1)^1.25) × 1.5^priceScalar), rounded up to 50. For the first car with scalar 0
	/// that is 0.675 × 200 = 135, rounded to 150. Rare skins take 5% of the base, rounded up to 5
	/// instead: 6.75 becomes 10.
	/// </summary>
	public SkidPrice getSkinPrice(string skin, string carname)
	{
		SimpleJson.JsonObject carObj = CloudPlayerPrefs.SharedInstance.GetJson("cars");

		// carIndex is the car's position in the "cars" object and raises the price for later cars.
		int carIndex = 0;
		foreach (var one in carObj) {
			var key = one.Key;
			if (key == carname) {
				break;
			}
			carIndex++;
		}

		SimpleJson.JsonObject carItem = carObj.GetJson (carname);
		SimpleJson.JsonObject typesObj = CloudPlayerPrefs.SharedInstance.GetJson("SkinTypes");

		if (carItem != null && carItem.ContainsKey ("skins") && carItem.GetJson ("skins").ContainsKey (skin) && typesObj != null) {
			SimpleJson.JsonObject skinObj = carItem.GetJson ("skins");

			string typeString = skinObj.GetString (skin, string.Empty);
			double retPrice = 0;

			if (!typeString.Equals ("free"))
			{
				// 查看是否配置金币数量
				double priceScalar = 0;
				// An unknown skin type uses the "common" scalar; with neither present the scalar
				// stays 0, so the factor 1.5^0 is 1.
				if (typesObj.ContainsKey (typeString)) {
					SimpleJson.JsonObject oneSkin = typesObj.GetJson (typeString);

					if (oneSkin != null && oneSkin.ContainsKey ("priceScalar")) {
						priceScalar = oneSkin.GetDouble ("priceScalar", 0);
					}
				} else if (typesObj.ContainsKey ("common")) {
					SimpleJson.JsonObject commonSkin = typesObj.GetJson ("common");
					if (commonSkin != null && commonSkin.ContainsKey ("priceScalar")) {
						priceScalar = commonSkin.GetDouble ("priceScalar", 0);
					}
				}


				retPrice = 1.35 * Math.Floor ( (100 + 100 * Math.Pow ((1 + carIndex), 1.25)) * Math.Pow (1.5, priceScalar) );
				retPrice *= 0.5;

				int ceilNum = 50;
				if (typeString.Equals ("rare")) {
					retPrice *= 0.05;
					ceilNum = 5;
				}

				retPrice = Math.Ceiling (retPrice / ceilNum) * ceilNum;
				// A per-car SkinpriceCommon or SkinpriceRare overrides the computed price for that
				// type.
				if (carItem.ContainsKey ("SkinpriceCommon") && typeString.Equals ("common")) {
					retPrice = carItem.GetInt ("SkinpriceCommon", 0);
				} else if (carItem.ContainsKey ("SkinpriceRare") && typeString.Equals ("rare")) {
					retPrice = carItem.GetInt ("SkinpriceRare", 0);
				}
			}

			return new SkidPrice(){_price = (int)retPrice, _skintype = typeString};
		}

		return new SkidPrice(){_price = 500, _skintype = "common"};
	}
		
	/// <summary>
	/// Buys a skin: "common" skins are paid in coins and every other type in diamonds. The skin
	/// name is then added to the car's skin list before the economy is serialized into the
	/// response.
	/// </summary>
	public void OparateSkinCar(string command, JsonObject param, Action<Backend.JsonResponse> callback)
	{
		NetCacheDataManager.Instance.readJson("OparateSkinCar");

		string carname = param.GetString("car", string.Empty);

		string skinType = param.GetString("type", string.Empty);
		addSpecialCarInfo (NetCacheDataManager.Instance.getCarInfoDic (), carname);

		var skinPrice = getSkinPrice (skinType, carname);

		int coins = NetCacheDataManager.Instance.getCoins();
		int diamond = NetCacheDataManager.Instance.getDiamond();

		// 直接升级
		if (skinPrice._skintype == "common") {
			coins -= skinPrice._price;
		} else {
			diamond -= skinPrice._price;
		}

		NetCacheDataManager.Instance.setDiamond(diamond);
		NetCacheDataManager.Instance.setCoins(coins);

		// automaticly add skin
		var carinfo = NetCacheDataManager.Instance.getCarInfoByName (carname);
		var skinArray = carinfo.skins;
		skinArray.Add (skinType);

		// 不能放到前面去，不然，会有问题
		JsonObject boxResultObj = new JsonObject();
		boxResultObj.Add("economy", NetCacheDataManager.Instance.getEconomyJsonObject());
		var content = boxResultObj.ToString();
		var jsonResult = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(content);

		jsonResult.Add("status", "ok");

		callback.Invoke(new Backend.JsonResponse(jsonResult, command, 200));

		NetCacheDataManager.Instance.writeJson(false, "OparateSkinCar");
	}


	/// <summary>
	/// Highest level is one more than the number of experienceLevels thresholds, or 40 when that
	/// list is absent.
	/// </summary>
	public int getMaxLevel()
	{
		var maxLevel = 40;
		List<ObscuredInt> listExperience = CloudPlayerPrefs.SharedInstance.GetIntList ("experienceLevels");
		if (listExperience != null) {	
			maxLevel = listExperience.Count + 1;	
		}

		return maxLevel;
	}
		
	/// <summary>
	/// Adds XP unless the player is already at max level, in which case nothing changes and false
	/// is returned. The running daily total and the last amount are recorded, and level data is
	/// rebuilt by parseXP. Returns, and stores as "gainedLevel", whether the level went up.
	/// </summary>
	public bool giveXP(int amount, bool useDailyLimit)
	{
		Dictionary<string, object> xp_info = NetCacheDataManager.Instance.getXPInfo();

		int oldLevel = System.Convert.ToInt32 (xp_info ["level"]);
		int maxLevel = getMaxLevel();

		if(oldLevel >= maxLevel)
		{
			return false;
		}

		int level = oldLevel;
		int totalXPToday = System.Convert.ToInt32 (xp_info ["totalXPToday"]) ;
		totalXPToday += amount;
		// Remove before Add because Dictionary.Add throws on a key that already exists; the same
		// pattern is used for every key below.
		xp_info.Remove ("totalXPToday");
		xp_info.Add ("totalXPToday", totalXPToday);

		xp_info.Remove ("lastGivenXP");
		xp_info.Add ("lastGivenXP", amount);

		int totalXP = System.Convert.ToInt32 (xp_info ["totalXP"]);
		parseXP(totalXP + amount, maxLevel, xp_info);

		level = System.Convert.ToInt32 (xp_info ["level"]);
		bool gainedLevel = level > oldLevel;
		xp_info.Remove ("gainedLevel");
		xp_info.Add ("gainedLevel", gainedLevel);

		return gainedLevel;
	}
		
	/// <summary>
	/// XP needed to go from level-1 to level: levels below 2 need 100, and level L reads threshold
	/// L-2, kept within the list. Example: level 2 reads index 0, and a level past the list end
	/// reads its last entry. Without the list the result is 100.
	/// </summary>
	public int experienceForLevel(int level)
	{
		if( level < 2 )	{  return 100; }
		List<ObscuredInt> listExperience = CloudPlayerPrefs.SharedInstance.GetIntList ("experienceLevels");
		int expandedMaxLevel = 0;
		List<ObscuredInt> tempList = listExperience;
		if (tempList == null) {
			expandedMaxLevel = 40;
		} else {
			expandedMaxLevel = tempList.Count;
		}

		// 都从 0 开始计数
		level = Math.Min( Math.Max(level - 2,0), expandedMaxLevel - 1);
		return listExperience != null ? (int)listExperience[level] : 100;
	}

	/// <summary>
	/// Derives level, current XP and required XP from the total by subtracting thresholds in order.
	/// Example with thresholds [100, 200] and total 250: 100 is taken for level 2, leaving 150,
	/// which is below 200, so the result is level 2 with 150/200. On reaching maxLevelP the level
	/// is capped and current XP is set to 0.
	/// </summary>
	public void parseXP(int m_xp, int maxLevelP, System.Collections.Generic.Dictionary<string, object> xp)
	{
		int totalXP = (int) m_xp;
		xp.Remove ("totalXP");
		xp.Add ("totalXP", totalXP);

		int maxLevel = (int) maxLevelP;

		int xp1 = totalXP;

		int nLevel = 1;
		int level = 2;
		int nextLevelExp = experienceForLevel(level);

		while(xp1 >= nextLevelExp )
		{
			nLevel += 1;
			if (nLevel >= maxLevel) {
				nLevel = maxLevel;
				xp1 = 0;
				break;
			}
			xp1 -= nextLevelExp;
			level += 1;
			nextLevelExp = experienceForLevel(level);
		}

		int currentXp = xp1;
		xp.Remove ("currentXP");
		xp.Add ("currentXP", currentXp);

		int requiredXp = nextLevelExp;
		xp.Remove ("requiredXP");
		xp.Add ("requiredXP", requiredXp);

		int level1 = nLevel;
		xp.Remove ("level");
		xp.Add ("level", level1);

		int progress = currentXp / requiredXp;
		xp.Remove ("progress");
		xp.Add ("progress", progress);
	}

	/// <summary>
	/// Unlocks part slot type for diamonds, using the car's unlockPartPrice, and grants its
	/// unlockXp; a level gained this way also grants a "levelUp" chest. The callback and writeJson
	/// come before the analytics upload, which reports the slot as type + 1.
	/// </summary>
	public void OparatePartCar(string command, JsonObject param, Action<Backend.JsonResponse> callback)
	{
		NetCacheDataManager.Instance.readJson("OparatePartCar");

		string carname = param.GetString("car", string.Empty);
		int type = param.GetInt("type", 0);

		addSpecialCarInfo (NetCacheDataManager.Instance.getCarInfoDic (), carname);

		var car = NetCacheDataManager.Instance.getCarInfoByName (carname);


		int diamond = NetCacheDataManager.Instance.getDiamond();


		int unlockxp = 0;
		SimpleJson.JsonObject carObj = CloudPlayerPrefs.SharedInstance.GetJson("cars");
		SimpleJson.JsonObject myCarObj = carObj.GetJson(carname);
		int unlockPartPrice = myCarObj.GetInt ("unlockPartPrice", 0);
		diamond -= unlockPartPrice;
		NetCacheDataManager.Instance.setDiamond (diamond);
		unlockxp = myCarObj.GetInt ("unlockXp", 0);

		bool[] parts = car.parts;
		parts[type] = true;

		if (giveXP(unlockxp, false)) {
			NetOparateChestCommand.Instance.giveChest (0, true, "levelUp", false);
		}
			
		JsonObject boxResultObj = new JsonObject();
		boxResultObj.Add("economy", NetCacheDataManager.Instance.getEconomyJsonObject());
		var content = boxResultObj.ToString();
		var jsonResult = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(content);

		jsonResult.Add("status", "ok");

		callback.Invoke(new Backend.JsonResponse(jsonResult, command, 200));
		NetCacheDataManager.Instance.writeJson(false, "OparatePartCar");

		// 发送玩家装备零件的数据
		InfocManager.Instance.InfocUpLoad(InfocType.CarPart, InfocCarPart.GetCarPartsInfocDatas(type + 1, 1, carname, 7));
	}
}

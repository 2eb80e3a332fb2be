using System.Collections.Generic;

public class EvvaraUserTable {
	public string uid = string.Empty;
	public string fbUid = string.Empty;
	public string name = string.Empty;
	public string avatarUrl = string.Empty;
	public int defAvatar;
	public int brandIdx;
	public string country = string.Empty;
	public bool subscribed;
	public bool battlePassVip;
	public int rankScore;

	private EvvaraUserTable() { }

	//排行榜数据 {"status":1,"data":[{"uid":"..","score":分数}, ...]} -> 只有 uid 和 rankScore 的用户表, 按名次排列
	public static List<EvvaraUserTable> createUserTableListByRankScore(string jsonData) {
		if(!string.IsNullOrEmpty(jsonData)) {
			Dictionary<string, object> dic = RiseJson.Deserialize(jsonData) as Dictionary<string, object>;
			if(null != dic && dic.ContainsKey("status") && (long)dic["status"] == 1 && dic.ContainsKey("data") && dic["data"] is List<object>) {
				List<EvvaraUserTable> tableList = new List<EvvaraUserTable>();
				foreach(object item in (List<object>)dic["data"]) {
					Dictionary<string, object> rankDic = item as Dictionary<string, object>;
					if(null != rankDic && rankDic.ContainsKey("uid") && null != rankDic["uid"]) {
						EvvaraUserTable table = new EvvaraUserTable();
						table.uid = rankDic["uid"].ToString();
						if(rankDic.ContainsKey("score")) {
							table.rankScore = int.Parse(rankDic["score"].ToString());
						}
						tableList.Add(table);
					}
				}
				return tableList;
			}
		}
		return null;
	}

	//用户表数据 {"status":1,"data":{"uid":{用户表}, ...}} -> 填入 tableList 中相同 uid 的用户表
	public static void setUserTableListByUserData(List<EvvaraUserTable> tableList, string jsonData) {
		if(null == tableList || string.IsNullOrEmpty(jsonData)) {
			return;
		}
		Dictionary<string, object> dic = RiseJson.Deserialize(jsonData) as Dictionary<string, object>;
		if(null != dic && dic.ContainsKey("status") && (long)dic["status"] == 1 && dic.ContainsKey("data")) {
			Dictionary<string, object> realDic = dic["data"] as Dictionary<string, object>;
			if(null != realDic) {
				foreach(EvvaraUserTable table in tableList) {
					if(!string.IsNullOrEmpty(table.uid) && realDic.ContainsKey(table.uid)) {
						table.setUserData(realDic[table.uid] as Dictionary<string, object>);
					}
				}
			}
		}
	}

	private void setUserData(Dictionary<string, object> userDic) {
		if(null == userDic) {
			return;
		}
		if(userDic.ContainsKey(XGlobal.ParseUserData.fbUid.ToString())) {
			this.fbUid = userDic[XGlobal.ParseUserData.fbUid.ToString()].ToString();
		}
		if(userDic.ContainsKey(XGlobal.ParseUserData.name.ToString())) {
			this.name = userDic[XGlobal.ParseUserData.name.ToString()].ToString();
		}
		if(userDic.ContainsKey(XGlobal.ParseUserData.avatarUrl.ToString())) {
			this.avatarUrl = userDic[XGlobal.ParseUserData.avatarUrl.ToString()].ToString();
		}
		if(userDic.ContainsKey(XGlobal.ParseUserData.defAvatar.ToString())) {
			this.defAvatar = int.Parse(userDic[XGlobal.ParseUserData.defAvatar.ToString()].ToString());
		}
		if(userDic.ContainsKey(XGlobal.ParseUserData.brand.ToString())) {
			this.brandIdx = int.Parse(userDic[XGlobal.ParseUserData.brand.ToString()].ToString());
		}
		if(userDic.ContainsKey(XGlobal.ParseUserData.country.ToString())) {
			this.country = userDic[XGlobal.ParseUserData.country.ToString()].ToString();
		}
		if(userDic.ContainsKey(XGlobal.ParseUserData.subscribed.ToString())) {
			this.subscribed = "1".Equals(userDic[XGlobal.ParseUserData.subscribed.ToString()].ToString());
		}
		if(userDic.ContainsKey(XGlobal.ParseUserData.battlePassVip.ToString())) {
			this.battlePassVip = "1".Equals(userDic[XGlobal.ParseUserData.battlePassVip.ToString()].ToString());
		}
	}
}

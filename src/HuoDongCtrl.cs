/*
 * Builds the activity panel. Start requests the activity list, and updateContent makes one left
 * button per entry, greys out closed ones and selects the first entry. doClick hides every
 * right-hand view, then either posts the request for the chosen activity and shows its view (ids
 * 1–4) or shows the egg view directly (id 5). Each reply handler closes the loading indicator and
 * stops on a network error, null JSON or a failing state. Otherwise it fills its view and wires
 * buttons that post further requests. The wish handlers and the showTime coroutine share isLingQu,
 * minute and the cached wish Text/Image fields.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HuoDongCtrl : MonoBehaviour
{
	public Button panelColseButton;
	public Transform leftParent;
	public Transform rightMask;
	public Transform rightLunchUI, rightChargeUI, rightExchangeUI, rightWishUI;
	public Transform aggUI;
	AssetManager aManager;
	public ShowFuli showFuli;

	/// <summary>
	/// The wish Image/Text fields are looked up in getWishResult and later used by DoWish,
	/// getWishPrizeResult and showTime, so getWishResult must have run first.
	/// </summary>
	Image wishImage1;
	Image wishImage2;
	/// <summary>
	/// True when a free wish can be made: the wish button then posts a wish request instead of
	/// opening the refresh dialog.
	/// </summary>
	bool isLingQu;
	Text WishButtonText;

	Text leftTimeText;
	Text diamondNumText;

	/// <summary>
	/// Remaining wish wait in minutes, counted down by showTime.
	/// </summary>
	int minute = 0;

	/// <summary>
	/// Kept so a later lunch reload can Kill the running loop before starting a new one.
	/// </summary>
	Sequence lunchSeq;

	void Start ()
	{
		// If AssetManager.instance is null, initPanel does nothing, so no list is built and the
		// close button stays unwired.
		aManager = AssetManager.instance; 
		getActivity ();
	}

	void show (JsonData jd)
	{
		initPanel (jd);
	}

	public void getActivity ()
	{
		HtppUtil htppUtil = new HtppUtil ();
		htppUtil.resultHandler += activityMsg_resultHandler;
		WWWForm form = new WWWForm ();
		AppGlobal.UM.loding.showLoding ();
		htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getActivity, form);
	}

	void activityMsg_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		if (jd ["state"].ToString () == "1") {
			show (jd);
		} else {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}

	void initPanel (JsonData jd)
	{
		if (aManager != null) {
			// Destroying the panel object also ends any running showTime coroutine on it.
			panelColseButton.onClick.AddListener (() => {
				Destroy (this.gameObject);
			});
			updateContent (jd);
		}
	}

	void updateContent (JsonData jd)
	{
		// Old left buttons are removed first so a reload does not append a second list.
		deleLeftPanels ();
		JsonData datajson = jd ["data"];
		for (int i = 0; i < datajson.Count; i++) {
			JsonData itemJson = datajson [i];
			string ItName = itemJson ["huodong"].ToString ();
			string IsOpen = itemJson ["isOpen"].ToString ();
			string id = itemJson ["id"].ToString ();
			GameObject go = GameObject.Instantiate (aManager.LoadAsset ("huodong", "leftButton"));
			go.transform.SetParent (leftParent, false);
			Text text = go.transform.FindChild ("Text").GetComponent<Text> ();
			text.text = ItName;
			//加载图片
			Image leftImage = go.transform.FindChild ("Image").GetComponent<Image> ();
			// The icon path is built from the activity id; for example id "3" loads the sprite at
			// "Fuli/3".
			leftImage.overrideSprite = Resources.Load<Sprite> ("Fuli/" + id);

            if (IsOpen.Equals ("1")) {
				Button button = go.GetComponent<Button> ();
				// id and tempName are declared inside the loop body, so each button's delegate
				// keeps its own entry's values.
				string tempName = ItName;
				button.onClick.AddListener (delegate() {
					doClick (id);
					print ("ItName=" + tempName);
				});
			} else {
				go.GetComponent<Image> ().color = Color.gray;
			}
		}
		// Selects the first entry regardless of its isOpen value; data must hold at least one
		// entry or this index fails.
		doClick (datajson [0] ["id"].ToString ());
	}

	void doClick (string hdId)
	{
		getRightInfoMessageByAcName (hdId); 
	}

	void getRightInfoMessageByAcName (string hdId)
	{
		WWWForm form = new WWWForm ();
		AppGlobal.UM.loding.showLoding ();
		HtppUtil htppUtil = new HtppUtil ();
		// All five right-hand views are hidden first, so only the branch below that matches shows
		// one; an id outside 1–5 leaves them all hidden.
		rightLunchUI.gameObject.SetActive (false);
		rightChargeUI.gameObject.SetActive (false);
		rightExchangeUI.gameObject.SetActive (false);
		rightWishUI.gameObject.SetActive (false);
		aggUI.gameObject.SetActive (false);
		if (hdId == "3") {
			htppUtil.resultHandler += TotalChargeRightInfoResult;
			htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getLJCZActivity, form);
			rightChargeUI.gameObject.SetActive (true);
		} else if (hdId == "4") {//时间点兑换活动
			htppUtil.resultHandler += ExchangInTimeRightInfoResult;
			htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getExchangeActivity, form);
			rightExchangeUI.gameObject.SetActive (true);
		} else if (hdId == "1") {
			htppUtil.resultHandler += getFreeLunchResult;
			htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getLunchInfoUrl, form);
			rightLunchUI.gameObject.SetActive (true);
		} else if (hdId == "2") {
			htppUtil.resultHandler += getWishResult;
			htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getWishInfoUrl, form);
			rightWishUI.gameObject.SetActive (true);
		} else if (hdId == "5") {
			// The egg view needs no request, so the indicator shown above is closed here.
			aggUI.gameObject.SetActive (true);
			AppGlobal.UM.loding.closeLoding ();
		}
	}

	//孵化蛋
	public void fuHuaEggClick ()
	{
		AppGlobal.UM.loding.showLoding ();
		HtppUtil htppUtil = new HtppUtil ();
		htppUtil.resultHandler += agg_result;
		htppUtil.post (AppGlobal.SERVER_IP + ServerAction.fuHuaAgg, new WWWForm ());
	}

	void agg_result (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		AppGlobal.UM.loding.closeLoding ();
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () != "1") {
			return;
		}
		// newMos is only added after the state check passes.
		JHDataTools.addUsMonster (jd ["newMos"]);
	}

    void TotalChargeRightInfoResult (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		AppGlobal.UM.loding.closeLoding ();
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		// Tier items from an earlier load are destroyed before the list is rebuilt.
		Transform parent = rightChargeUI.FindChild ("content"); //礼包列表
		foreach (Transform child in parent) {
			Destroy (child.gameObject);
		}
		// Total recharged amount, compared against each tier's tagetRmb below and inside each
		// button's delegate.
		float totalRechargeMoney = float.Parse(jd["rechargeRMB"].ToString());
		//充值金额信息
		Text czTi = rightChargeUI.FindChild ("Image/chongzhiTxt").GetComponent<Text> ();
		// F0 prints no decimals, rounding the value; for example 129.6 is shown as 130.
		czTi.text = "当前充值:" + string.Format ("{0:F0}", (totalRechargeMoney)) + "元";

		JsonData arrJd = jd ["sumChongZhiData"];
		List<GameObject> lqGos = new List<GameObject> ();
		for (int i = 0; i < arrJd.Count; i++) {
			JsonData itemJd = arrJd [i];
			int hdid = JHJsonUtils.optionInt(itemJd, "id"); //礼包id
			float tagetRmb = float.Parse (itemJd ["tagetRmb"].ToString ()); //目标金额

			//礼包内容
			int jl1 = JHJsonUtils.optionInt (itemJd, "jl1");
			int jl2 = JHJsonUtils.optionInt (itemJd, "jl2");
			int jl3 = JHJsonUtils.optionInt (itemJd, "jl3");
			int jl4 = JHJsonUtils.optionInt (itemJd, "jl4");
			// jl5 is fixed at 0, so the fifth reward slot is always hidden.
			int jl5 = 0;

			int isLq = JHJsonUtils.optionInt (itemJd, "isLq");// 0:未领取,1:已领取
			GameObject go = GameObject.Instantiate (aManager.LoadAsset ("huodong", "rightChargeItem"));
			go.transform.SetParent (parent, false);

			Image image1 = go.transform.FindChild ("Image").GetComponent<Image>();
			// A reward id of 0 means an empty slot, and its image is hidden rather than left with
			// the prefab's sprite.
			if (jl1 != 0) {				
				image1.overrideSprite = JhUtils.getWuPiIcon(jl1.ToString());
			} else {
				image1.gameObject.SetActive (false);
			}
			Image image2 = go.transform.FindChild ("Image (1)").GetComponent<Image>();
			if (jl2 != 0) {				
				image2.overrideSprite = JhUtils.getWuPiIcon(jl2.ToString());
			} else {
				image2.gameObject.SetActive (false);
			}
			Image image3 = go.transform.FindChild ("Image (2)").GetComponent<Image>();
			if (jl3 != 0) {
				image3.overrideSprite = JhUtils.getWuPiIcon(jl3.ToString());
			} else {
				image3.gameObject.SetActive (false);
			}
			Image image4 = go.transform.FindChild ("Image (3)").GetComponent<Image>();
			if (jl4 != 0) {
				image4.overrideSprite = JhUtils.getWuPiIcon(jl4.ToString());
			} else {
				image4.gameObject.SetActive (false);
			}
			Image image5 = go.transform.FindChild ("Image (4)").GetComponent<Image>();
			if (jl5 != 0) {
				image5.overrideSprite = JhUtils.getWuPiIcon(jl5.ToString());
			} else {
				image5.gameObject.SetActive (false);
			}
			//充值描述
			Text countRechargeMsg = go.transform.FindChild ("czbg/Text").GetComponent<Text> ();
			countRechargeMsg.text = tagetRmb.ToString() + "元"; //目标金额

			Button czBtn = go.transform.FindChild ("Button").GetComponent<Button> ();
			Text btnDes = czBtn.GetComponentInChildren<Text> ();
			Image btnImg = go.transform.FindChild ("Button").GetComponent<Image>();
			// Only tiers that have been reached change their label; tiers below target keep the
			// prefab's text.
			if (totalRechargeMoney >= tagetRmb) {//充值满足额度
				if (isLq == 0) {
					btnDes.text = "可领取";	
				} else {
					btnDes.text = "已领取";
					//按钮置灰
					btnImg.color = Color.gray;
					lqGos.Add (go);
				}
			}
			// Reached and unclaimed posts the encrypted tier id. Reached and claimed only logs.
			// Below target hides this panel and shows showFuli.CZJM.
			czBtn.onClick.AddListener (() => {
				if (totalRechargeMoney >= tagetRmb) {//充足额度
					if (isLq == 0) {//未领取
						print ("领取");
						WWWForm wForm = new WWWForm ();
						AppGlobal.UM.loding.showLoding ();
						wForm.AddField ("hid", JHCodeUtil.Encrypt (hdid.ToString (), AppGlobal.MMKey));
						HtppUtil http = new HtppUtil ();
						http.resultHandler += delegate(WWW tempWWW, JsonData tempJd) {
							AppGlobal.UM.loding.closeLoding ();
							if (tempWWW.error != null) {
								AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
								return;
							}
							if (tempJd == null) {
								Debug.Log ("json空的");
								return;
							}
							if (tempJd ["state"].ToString () != "1") {
								AppGlobal.UM.messageRect.showMessage (tempJd ["msg"].ToString ());
								return;
							}
							AppGlobal.UM.wuPinJLDig.showWuPin (tempJd ["wuPins"]);
							btnDes.text = "已领取";
							//按钮置灰
							btnImg.color = Color.gray;
							go.transform.SetAsLastSibling ();
							// isLq was captured as 0 when the item was built, so clearing the
							// listeners is what stops a second claim on the same tier.
							czBtn.onClick.RemoveAllListeners ();
						};
						http.post (AppGlobal.SERVER_IP + ServerAction.getLqLJCZ, wForm);	
					} else {//已经领取
						print ("不能够领取");
					}

				} else {//充值不足
					this.gameObject.SetActive(false);
					showFuli.CZJM.SetActive(true);
				}
			});
			//已领取的item移动至列表的最后
			foreach (GameObject childGo in lqGos) {
				childGo.transform.SetAsLastSibling ();
			}
		}	
	}

	//每日兑换活动
	void ExchangInTimeRightInfoResult (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		GameObject objParent = rightExchangeUI.gameObject;
		// The top counters are copied from the global diamond and gold texts and updated again
		// after each purchase.
		Text leftTopDiamondNum = objParent.transform.Find ("Diamond/Button/Text").GetComponent<Text> ();
		leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
		Text leftTopGoldNum = objParent.transform.Find ("Gold/Button/Text").GetComponent<Text> ();
		leftTopGoldNum.text = AppGlobal.UM.jinBi.text;
		JsonData data = jd ["data"];

		// Starts at 1 because rows map to fields "w1", "w2"… and to children Item1, Item2…, up to
		// the size of data.
		for (int i = 1; i <= data.Count; i++) {
			// A C# for loop shares one i across iterations, so this per-iteration copy keeps each
			// button's request on its own row instead of data.Count + 1.
			int index = i;
			string wupinStr = data ["w" + i].ToString ();
			string itemStr = string.Format ("Item{0}", i);
			string diamondStr = itemStr + "/diamondNum";
			Text diamondTxt = objParent.transform.FindChild (diamondStr).GetComponent<Text> ();
			// A value of "-1" marks the row as sold out, and the rest of its setup is skipped.
			if (wupinStr == "-1") {
				diamondTxt.text = "已经售完";
			} else {
				//物品id|钻石或金币|单价|标题
				string[] wupinArr = wupinStr.Split ('|');
				index = i;
				string wuPinId = wupinArr [0];
				string goldNum = wupinArr [1];
				string diamondType = wupinArr [2];
				string txt = wupinArr [3];
				string childBtn = itemStr + "/Button";
				Button lqbtn = objParent.transform.FindChild (childBtn).GetComponent<Button> ();
				// Earlier listeners are removed so reloading the view does not send several
				// purchase requests per tap.
				lqbtn.onClick.RemoveAllListeners ();
				lqbtn.onClick.AddListener (()=>{
					WWWForm form = new WWWForm();
					AppGlobal.UM.loding.showLoding ();
					// Sends the encrypted 1-based row number, matching the "w" field index.
					form.AddField("id",JHCodeUtil.Encrypt(index.ToString(),AppGlobal.MMKey));
					HtppUtil htppUtil = new HtppUtil ();
					htppUtil.resultHandler += delegate(WWW tempWWW, JsonData tempJd) {
						AppGlobal.UM.loding.closeLoding ();
						if (tempWWW.error != null) {
							AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
							return;
						}
						if (tempJd == null) {
							Debug.Log ("json空的");
							return;
						}
						if (tempJd ["state"].ToString () != "1") {
							AppGlobal.UM.messageRect.showMessage (tempJd ["msg"].ToString ());
							return;
						} 
						diamondTxt.text = "已经售完";
						AppGlobal.UM.wuPinJLDig.showWuPin (tempJd ["wuPins"]);
						// On success, the global diamond and gold texts take the server's zuanShi
						// and jinbi values, and the panel's counters copy them.
						AppGlobal.UM.zuanShi.text= tempJd["zuanShi"].ToString();
						AppGlobal.UM.jinBi.text= tempJd["jinbi"].ToString();
						leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
						leftTopGoldNum.text = AppGlobal.UM.jinBi.text;
					};
					htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getExchangeUrl, form);
				});
				string childTitle = itemStr + "/title";
				Text titleText = objParent.transform.FindChild (childTitle).GetComponent<Text> ();
				titleText.text = txt;
				string childDiamondTag = itemStr + "/diamond";
				Image imgTag = objParent.transform.FindChild (childDiamondTag).GetComponent<Image> ();
				// Only "price" switches the icon to showFuli.goldSp; any other type keeps the
				// prefab's icon.
				if (diamondType == "price") {
					imgTag.overrideSprite = showFuli.goldSp;
				} 
				diamondTxt.text = goldNum;
				string childRewardImage = itemStr + "/Image (2)";
				Image img = objParent.transform.FindChild (childRewardImage).GetComponent<Image> ();
				img.overrideSprite = JhUtils.getWuPiIcon(wuPinId);
			}						
		}																																
	}

	void getFreeLunchResult (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		// The claim button is wired only when canEat is 1.
		int canEat = JHJsonUtils.optionInt (jd, "canEat");//=1可以点击 其他不能够点击
		GameObject child = rightLunchUI.gameObject;
		Transform wndTf = child.transform.Find ("food").GetComponent<Transform> ();
		// A looping vertical squash on the food image with a random half-period of 0.3–0.8 s; a
		// reload stops the one before.
		if (lunchSeq != null) lunchSeq.Kill ();
		Sequence seq = lunchSeq = DOTween.Sequence ();
		float time = Random.Range (0.3f, 0.8f);
		seq.Append (wndTf.DOScaleY (0.98f, time));
		seq.Append (wndTf.DOScaleY (1f, time));
		seq.SetLoops (-1);
		seq.Insert (1, null);

		Button btn = child.transform.Find ("GetLunch").GetComponent<Button> ();
		// Clearing first keeps repeated loads from sending several claim requests per tap, and a
		// claimed button from claiming again.
		btn.onClick.RemoveAllListeners();
		// When the lunch cannot be claimed, the button is relabelled and, after the clear above,
		// has no listener.
		if (canEat != 1) {
			Text txt = btn.gameObject.GetComponentInChildren<Text> ();
			txt.text = "已经领取";
			return;
		}
		btn.onClick.AddListener (() => {
			WWWForm form = new WWWForm ();
			AppGlobal.UM.loding.showLoding ();
			HtppUtil htppUtil = new HtppUtil ();
			htppUtil.resultHandler += delegate(WWW tempWWW, JsonData tempJd) {
				AppGlobal.UM.loding.closeLoding ();
				if (tempWWW.error != null) {
					AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
					return;
				}
				if (tempJd == null) {
					Debug.Log ("json空的");
					return;
				}
				if (tempJd ["state"].ToString () != "1") {
					AppGlobal.UM.messageRect.showMessage (tempJd ["msg"].ToString ());
					return;
				}
				// On success, the global TiLi value is replaced with the server's tiLi and the
				// message is shown in a dialog.
				AppGlobal.UM.TiLi = tempJd ["tiLi"].ToString ();
				AppGlobal.UM.dialogisOK.openDialog (tempJd ["msg"].ToString (), "好的", "退出", null);
			};
			htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getLunch, form);
		});
	}

	void getWishResult (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		//将RightWish父物体设置为Mask的子物体,解决父面板不同时的BUG
		GameObject child = rightWishUI.gameObject;
		child.transform.SetParent (rightMask, false);
		// These lookups run before the state check, so the shared fields are set even when the
		// server replies with state "0".
		diamondNumText = child.transform.FindChild("GetWishUI/info").GetComponent<Text>();
		wishImage1 = child.transform.FindChild ("GetWishUI/WishImage1").GetComponent<Image> ();
		wishImage2 = child.transform.FindChild ("GetWishUI/WishImage2").GetComponent<Image> ();
		leftTimeText = child.transform.FindChild ("GetWishUI/OutTime").GetComponent<Text> ();
		Button WishButton = child.transform.FindChild ("GetWishUI/WishButton").GetComponent<Button> ();
		WishButtonText = WishButton.GetComponentInChildren<Text> ();
		if (jd ["state"].ToString () == "0") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}

		if (jd ["state"].ToString () == "1") {//已经许愿
			JsonData data = jd ["data"];
			string wpId1 = JHJsonUtils.optionString (data, "wpId1");
			string wpId2 = JHJsonUtils.optionString (data, "wpId2");
			wishImage1.overrideSprite = JhUtils.getWuPiIcon (wpId1);
			wishImage2.overrideSprite = JhUtils.getWuPiIcon (wpId2);
			leftTimeText.text = (JHJsonUtils.optionInt (data, "t")).ToString ();
			// minute takes the server's t value, which is also shown raw until the coroutine first
			// updates the text.
			minute = JHJsonUtils.optionInt (data, "t");
			isLingQu = false;
			WishButtonText.text = "刷新愿望";
            diamondNumText.text = "刷新愿望需花费10钻石";
			if (minute > 0) {
				// Both calls use the string name, which lets StopCoroutine end the running
				// countdown before a new one starts.
				StopCoroutine("showTime");
				StartCoroutine ("showTime");
			} else {
				// With no time left, the ready text is shown and no countdown is started.
				leftTimeText.text = string.Format ("可以领取愿望了", minute / 60, minute % 60);
			}
		} 
		// State "2" means a free wish is available: isLingQu becomes true and both images reset to
		// the default icon.
		if (jd ["state"].ToString () == "2") {//可以领取
			isLingQu = true;
			WishButtonText.text = "立即许愿";
			leftTimeText.text = string.Format ("剩余时间{0:D2}:{1:D2}", 00, 00);
			diamondNumText.text = "当前可以免费许愿";
			wishImage1.overrideSprite = AppGlobal.UM.defaultSkIcon;
			wishImage2.overrideSprite =  AppGlobal.UM.defaultSkIcon;
		}
		WishButton.onClick.RemoveAllListeners();
		// isLingQu is read at click time, so later changes by DoWish and getWishPrizeResult take
		// effect without rewiring the button.
		WishButton.onClick.AddListener (() => {
			if (isLingQu) {
				WWWForm form = new WWWForm ();
				AppGlobal.UM.loding.showLoding ();
				HtppUtil htppUtil = new HtppUtil ();
				htppUtil.resultHandler += DoWish;
				htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, form);
			} else {
				// refreshWish is passed as the dialog's confirm callback and posts the same wish
				// request.
				AppGlobal.UM.dialogisOK.openDialog ("正在许愿中,刷新许愿需要10钻石!", "刷新愿望", "取消", refreshWish);
			}
		});
		Button WishGetButton = child.transform.FindChild ("GetWishUI/GetWishButton").GetComponent<Button> ();
		WishGetButton.onClick.RemoveAllListeners();
		WishGetButton.onClick.AddListener (() => {
			WWWForm form = new WWWForm ();
			AppGlobal.UM.loding.showLoding ();
			HtppUtil htppUtil = new HtppUtil ();
			htppUtil.resultHandler += getWishPrizeResult;
			htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getWishPrize, form);
		});
	}

	void refreshWish ()
	{
		WWWForm form = new WWWForm ();
		AppGlobal.UM.loding.showLoding ();
		HtppUtil htppUtil = new HtppUtil ();
		htppUtil.resultHandler += DoWish;
		htppUtil.post (AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, form);
	}

	void DoWish (WWW tempWWW, JsonData tempJd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (tempWWW.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (tempJd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (tempJd ["state"].ToString () == "0") {
			AppGlobal.UM.messageRect.showMessage (tempJd ["msg"].ToString ());
			return;
		}
		// wpArr must hold at least two entries, one for each wish image.
		JsonData arrJd = tempJd ["wpArr"];
		JsonData JdWpId1 = arrJd [0];
		JsonData JdWpId2 = arrJd [1];
		string wpId1 = JHJsonUtils.optionString (JdWpId1, "wpId");
		string wpId2 = JHJsonUtils.optionString (JdWpId2, "wpId");
		wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpId1);
		wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpId2);
        // The diamond count is read from the lowercase key zuanshi.
        AppGlobal.UM.zuanShi.text = tempJd["zuanshi"].ToString();
		isLingQu = false;
		// A new wish waits 1440 minutes; showTime first shows 1440 / 60 = 24 hours and 1440 % 60 =
		// 0 minutes.
		minute = 1440;
		isLingQu = false;
		diamondNumText.text = "刷新愿望需花费10钻石";
		WishButtonText.text = "刷新许愿";
		StopCoroutine ("showTime");
		StartCoroutine ("showTime");
	}

	void getWishPrizeResult (WWW www, JsonData tempJd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}

		if (tempJd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (tempJd ["state"].ToString () == "0") {
			AppGlobal.UM.messageRect.showMessage (tempJd ["msg"].ToString ());
			return;
		}
		isLingQu = true;
		WishButtonText.text = "立即许愿";
		AppGlobal.UM.wuPinJLDig.showWuPin (tempJd ["wpData"]);
		diamondNumText.text = "当前可以免费许愿";
		// Reloads the wish view from the server through getWishResult, which rewires both wish
		// buttons.
		doClick("2");
	}

	void deleLeftPanels ()
	{
		// Destroy is deferred to the end of the frame, so iterating the children while destroying
		// them is safe.
		foreach (Transform child in leftParent) {
			Destroy (child.gameObject);
		}		
	}

	IEnumerator showTime ()
	{
		// Skips the countdown if the wish view was never loaded.
		if (leftTimeText) {
			// Starting at minute = 2 shows 00:02, 00:01 and 00:00, one minute apart, and shows the
			// ready text after the third wait. WaitForSeconds uses scaled time.
			while (minute >= 0) {
				int h = minute / 60;
				int min = minute % 60;
				leftTimeText.text = string.Format ("领取愿望倒计时{0:D2}时{1:D2}分", h, min);
				yield return new WaitForSeconds (60);
				minute--;
			}
			leftTimeText.text = string.Format ("可以领取愿望了", minute / 60, minute % 60);
		}
	}
}

/*
 * Runs the inventory popup with five tabs. The Mod tab shows a recycled vertical list with one
 * block per car. The Wheel, Decal, Nitro and License tabs fill a reusable pool of UIInventoryItem
 * objects from XGlobal data. On first show, init measures each car's block height from its mod
 * counts; those heights turn a car index into a normalized scroll position, used for level jumps
 * and for returning from preview. Selecting a pooled item or a Mod cell shows the preview or
 * unlock-car button depending on whether the target car is unlocked, and onClick opens the ModShop
 * popup or goes to the garage.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Mod库存界面
/// </summary>
public class InventoryDlg : BasePopupUI
{
    // 检购区类型
    enum InventoryType
    {
        None,   // 无
        Mod,    // 改装
        Wheel,  // 车轮
        Decal,  // 贴花
        NitroFx,    // 尾焰
        License     // 车牌
    }

    public LoopVerticalScrollRect loopVerticalScroll;       // 垂直滚动视图(2017版本)
	/// <summary>
	/// The pool only grows, in autoExtendInventoryItem; entries beyond the current tab's count are
	/// hidden rather than destroyed, and each item's idx equals its position here.
	/// </summary>
	private List<UIInventoryItem> inventoryItems;           // 购买栏物品【单个物品预设的集合】(除Mod之外的物品栏)
    public Transform inventoryItemParent;                   // 购买栏父级

    public GameObject extraModPanel;                        // 除Mod外的页面的父物体
    public GameObject modPanel;                             // Mod页面的父物体
    public Transform carLevelSelect;                        // 车辆等级选择界面
    public GameObject inventoryMask;                        // Mod物体点击遮罩
    public Toggle modToggle;                                // Mod页签
    public GameObject previewBtn;                           // 预览试用按钮
    public GameObject unLockCarBtn;                         // 解锁车按钮
    /// <summary>
    /// Cleared after the first show, so later shows rebuild the last tab instead of forcing the Mod
    /// tab.
    /// </summary>
    private bool firstEnter = true;                         // 是否首次进入界面


    /// <summary>
    /// -1 means nothing is selected; otherwise it indexes inventoryItems.
    /// </summary>
    private int curSelectItemIdx = -1;                      // 当前选择的库存项的SingleModData对象索引

    private UIInventoryItem curInventoryItem;           // 单个库存项预设
    private UIInventoryItem lastInventoryItem;          // 上一个库存项预设
    /// <summary>
    /// Selection in the Mod tab's grid, kept apart from curSelectItemIdx, which serves only the
    /// pooled tabs.
    /// </summary>
    private UIInventoryItem curSelectGrid;              // 当前选择的滑动框元素
	/// <summary>
	/// Number of pooled items active in the current tab; refreshAllItems stops here.
	/// </summary>
	private int curItemCount = 0;                       // 当前物品数量

    private InventoryType curInventoryType = InventoryType.Mod; // 当前的库存类型
    /// <summary>
    /// Copied from CarView at the end of each show; unlock checks use it for items that name no car
    /// or All.
    /// </summary>
    private int curCarIdx = 0;                                  // 当前的车辆的索引
    /// <summary>
    /// Set only when a Mod cell naming a specific car is clicked; show scrolls back to it after
    /// preview.
    /// </summary>
    private int curSelectCarIdx = -1;                           // 当前选择的车辆的索引
    /// <summary>
    /// Compared with the level target in onCarLevelBtnClick; setCurLevelSelect indexes the car list
    /// with it, so it must hold a valid car index before that call.
    /// </summary>
    [HideInInspector]
    public int curShowCarIdx = -1;                              // 当前椅子上展示的车的索引

    private UIInventoryItem curSelectDetailInventoryItem;   // 当前选择的库存项


	/// <summary>
	/// One block height per car in XGameConfigs order, filled once by init.
	/// </summary>
	private List<float> modItemHeightList;             // 改装项的高度列表
	private float allHeight;                               // 总高度
	/// <summary>
	/// Content height minus viewport height, the divisor for normalized scroll positions.
	/// </summary>
	private float allScrollHeight;                         // 总滑动高度
	private bool hasInit = false;                          // 是否已经初始化

	/// <summary>
	///  界面显示的时候由框架自动调用（如果需要数据才会有data）
	/// </summary>
    public override void show(System.Action showCompleteEvent, System.Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);

		// Heights are measured from config counts and modPanel's size on the first show only, then
		// reused.
		if (!hasInit)
		{
			hasInit = true;
			init();
		}

        // 首次进入界面的处理
        if (firstEnter)
        {
            // 让Mod保持选中状态
            modToggle.isOn = true;
            firstEnter = false;
        }
        else
        {
            // 转到当前的栏目
            switchInventoryState(curInventoryType);

			// A non-null data must be a bool because it is cast directly. True restores the
			// earlier position: the Mod tab scrolls to curSelectCarIdx, and the other tabs
			// reselect lastInventoryItem.
			if (data != null && (bool)data) {
				// 移动到选中车辆的位置
				// 预览试用之后返回购买界面要停留在选中的车辆上(切到下层界面后这一层的车子是当前车子，所以需要停留在车辆上)
				if (curInventoryType == InventoryType.Mod) {
					// If no car was ever selected, curSelectCarIdx is -1, the summing loop does
					// not run, and position 0 is used.
					loopVerticalScroll.SetVerticalNormalizedPosition (getTargetCarHeigtNormalizedValue (curSelectCarIdx));
				}
				// 预览完之后停留在上次选中的购买栏物品上
				else if (lastInventoryItem != null) {
					onInventoryItemClick (lastInventoryItem);
				}
			}
        }

        // Stored for later unlock checks on items that name no specific car.
        curCarIdx = CarView.Instance.CurCarIdx;
    }

    /// <summary>
    ///   界面隐藏的时候由框架自动调用
    /// </summary>
    public override void hide(System.Action hideCompleteEvent)
    {
        base.hide(hideCompleteEvent);
    }

    /// <summary>
    ///  页签切换的时候由编辑器自动调用
    /// </summary>
    public void onToggleClick(Toggle toggle)
    {
        // Toggles report both turning on and turning off; only the one turning on switches the
        // tab, and an unmatched name is ignored.
        if (toggle.isOn)
        {
            switch (toggle.name)
            {
                // 改装
                case "Mod":
                    switchInventoryState(InventoryType.Mod);
                    break;
                // 车轮
                case "Wheel":
                    switchInventoryState(InventoryType.Wheel);
                    break;
                // 贴花
                case "Decal":
                    switchInventoryState(InventoryType.Decal);
                    break;
                // 尾焰
                case "Nitro":
                    switchInventoryState(InventoryType.NitroFx);
                    break;
                // 车牌
                case "License":
                    switchInventoryState(InventoryType.License);
                    break;
            }
        }
    }

    /// <summary>
    ///    选择车辆级别的时候由编辑器自动调用
    /// </summary>
    public void onCarLevelBtnClick(GameObject go)
    {
        // An unknown button name leaves carIdx at 0, and a range with no cars also maps to 0
        // through getCarIdxByCarRange.
        int carIdx = 0;             // 要滑动到的车辆的索引

		switch (go.name) {
		case "D_level": carIdx = getCarIdxByCarRange (XGameConfigs.CarRange.D); break;
		case "C_level": carIdx = getCarIdxByCarRange (XGameConfigs.CarRange.C); break;
		case "B_level": carIdx = getCarIdxByCarRange (XGameConfigs.CarRange.B); break;
		case "A_level": carIdx = getCarIdxByCarRange (XGameConfigs.CarRange.A); break;
		case "S_level": carIdx = getCarIdxByCarRange (XGameConfigs.CarRange.S); break;
		}
			
        // Nothing happens if the target car is already the one on show.
        if (curShowCarIdx == carIdx)
        {
            return;
        }
            
		int saveIdx = carIdx;

		// 选择的车辆在当前车辆的下方，就把目标车辆往上移动三个，主要防止滑动速度太快的时候造成的改装的Grid有残影的效果
        if (carIdx > curShowCarIdx)
        {
            // The list first jumps to a car three places before the target, on the side it is
            // coming from, and SrollToCell animates the rest; e.g. moving from car 2 to car 10
            // jumps to car 7, and from car 5 back to car 1 it jumps to car 4.
            carIdx -= 3;
        }
        else
        {
            carIdx += 3;
        }
        

        // Clamping to Count, not Count - 1, stays in range here because the position lookup only
        // sums the first carIdx heights; e.g. target 1 while curShowCarIdx is -1 gives -2, clamped
        // to 0.
        carIdx = Mathf.Clamp(carIdx, 0, XGameConfigs.instance.cars.Count);
        loopVerticalScroll.SetVerticalNormalizedPosition(getTargetCarHeigtNormalizedValue(carIdx));

		// 移动到目标车辆
		loopVerticalScroll.SrollToCell (saveIdx, 3000);
        // The mask blocks list input until the one-second tween ends; the tween config sets no
        // properties, so it only delays the callback.
        inventoryMask.SetActive(true);

        Go.to(carLevelSelect, 1f, new GoTweenConfig()).setOnCompleteHandler(delegate
            {
                inventoryMask.SetActive(false);
            });
    }
		

    /// <summary>
    /// 设置车辆等级选择的选中状态
    /// </summary>
    public void setCurLevelSelect()
    {
		// 获取对应车辆的类型
        var strCarRange = XGameConfigs.instance.cars[curShowCarIdx].carRangeId.ToString();

		// 在名称为D_level,C_level,B_level,A_level,S_level的元素中选择性的激活选择对象
		for (int i = 0; i < carLevelSelect.GetChild(0).childCount; i++)
		{
			// A level entry counts as selected when its name contains the range's enum name; e.g.
			// range B matches B_level. The first child of carLevelSelect must hold these entries,
			// each with a Select child.
			carLevelSelect.GetChild(0).GetChild(i).Find("Select").gameObject.SetActive(carLevelSelect.GetChild(0).GetChild(i).name.Contains(strCarRange));
		}
    }

    /// <summary>
    /// 通过车辆的类型获取车的索引
    /// </summary>
    private int getCarIdxByCarRange(XGameConfigs.CarRange carRange)
    {
        // Returns the first car in config order with a matching range, or 0 if none matches; a
        // result of 0 looks the same as the first car matching.
        var allCar = XGameConfigs.instance.cars;

        for (int i = 0; i < allCar.Count; i++)
        {
            if (allCar[i].carRangeId == carRange)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// 设置选中的状态
    /// </summary>
    private void setItemSelectState(int idx)
    {
        // The old highlight is cleared only if the old index is still inside the pool; passing -1
        // clears without selecting anything.
        if (curSelectItemIdx >= 0 && curSelectItemIdx < inventoryItems.Count)
        {
            inventoryItems[curSelectItemIdx].setSelectState(false);
        }

        curSelectItemIdx = idx;

        if (curSelectItemIdx >= 0 && curSelectItemIdx < inventoryItems.Count)
        {
            inventoryItems[curSelectItemIdx].setSelectState(true);
        }

		
		// 只有当选中了某一项滑动框元素或库存项元素则显示预览和试用按钮
        if (curSelectItemIdx >= 0)
        {
            switch (curInventoryType)
            {
                // 改装
                case InventoryType.Mod:
                    // The Mod tab hides preview here; onModGridItemClick sets the buttons for grid
                    // cells.
                    previewBtn.SetActive(false);
                    break;
                
                case InventoryType.Wheel:
                case InventoryType.Decal:
                case InventoryType.NitroFx:
                case InventoryType.License:
                    bool carUnlock = false;      // 车辆是否解锁

                    // An item without singleMod leaves carUnlock false, so preview hides and the
                    // unlock-car button shows.
                    if (inventoryItems[curSelectItemIdx].singleMod != null)
                    {
                        var carName = inventoryItems[curSelectItemIdx].singleMod.carName;        // 购买栏物品指定的某一车辆
                        // With no car name or All, the car at curCarIdx is judged. Otherwise the
                        // named car is judged, and it needs both a standard entry and an unlocked
                        // record.
                        if (string.IsNullOrEmpty(carName) || carName.Equals("All"))
                        {
                            // 判断的是物品预设对应车辆的解锁状态
                            carUnlock = XGameConfigs.instance.cars[curCarIdx].standard != null && LocalDB.isCarUnlocked(curCarIdx, XGlobal.instance.getCarNameByIdx(curCarIdx));
                        }
                        else
                        {
                            int carIdx = XGlobal.instance.getCarIdxByName(carName);      
                            // 判断的是物品对应的车辆的解锁状态
                            carUnlock = XGameConfigs.instance.cars[carIdx].standard != null && LocalDB.isCarUnlocked(carIdx, carName);
                        }
                    }

                    setPreviewBtn(carUnlock);
                    setUnlockCarBtn(!carUnlock);
                    break;
            }
        }
        else
        {
            previewBtn.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新Mod详情
    /// </summary>
    private void refreshDetailPage()
    {
        // 只刷新改装详情界面
        if (curSelectDetailInventoryItem != null && curSelectDetailInventoryItem.singleMod != null)
        {

        }
    }

    /// <summary>
		/// 购买栏状态切换:主要是进行滑动框状态的切换和当前物品信息的更新
    /// </summary>
    private void switchInventoryState(InventoryType type)
    {
        // Runs before curInventoryType changes, so the old tab's type is used; with -1 it only
        // removes the highlight and hides preview.
        setItemSelectState(-1);

        curInventoryType = type;

        int countTemp = 0;
        List<SingleModData> setData = null;

        UIInventoryItem tempItem = null;
        SingleModData tempData = null;

        switch (type)
        {
			// 改装类型
            case InventoryType.Mod:
                carLevelSelect.gameObject.SetActive(true);
				// The Mod tab bypasses the pool: the recycled list gets one cell per car and is
				// refilled from cell 0, and the preview and unlock buttons are not reset in this
				// branch.
				loopVerticalScroll.totalCount = XGameConfigs.instance.cars.Count;		// 车辆的个数
				extraModPanel.SetActive(false);                   			 // 除改装外的滑动框页面关闭
                modPanel.SetActive(true);
				loopVerticalScroll.RefillCells(0);
                return;
            
            // 车轮
            case InventoryType.Wheel:
                setData = XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.WHEEL, null, false);
                break;
            
            // 贴花
            case InventoryType.Decal:
                setData = XGlobal.instance.getDecalModDatas(false);
                break;
            
            // 尾焰
            case InventoryType.NitroFx:
                setData = XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.NitroFx, null, false);
                break;

            // 车牌
            case InventoryType.License:
                setData = XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.License, null, false);
                break;
        }

        if (setData == null)
        {
            return;
        }
			
        // The pool is grown to at least the count, items past it are hidden, and the first count
        // items are filled in order, so item i always shows setData[i].
        countTemp = setData.Count;
		curItemCount = countTemp;

        autoExtendInventoryItem(countTemp);
        // 隐藏多余的
        hideExtraInventoryItem(countTemp);

        for (int i = 0; i < countTemp; i++)
        {
            tempItem = inventoryItems[i];
            tempData = setData[i];
            tempItem.updateInfo(tempData);

            tempItem.gameObject.SetActive(true);
        }
			
		extraModPanel.SetActive(true);     // 除改装外的滑动视图的父窗口激活
		modPanel.SetActive(false);         // 改装的滑动视图的父窗口关闭
		carLevelSelect.gameObject.SetActive(false);

        // Both action buttons stay hidden until an item is picked.
        setPreviewBtn(false);
        setUnlockCarBtn(false);

		refreshScrollRect ();
    }

	/// <summary>
	/// 刷新滑动框
	/// </summary>
	private void refreshScrollRect()
	{
		// 初始化OK以后刷新一次数据
		Go.to(this,0.1f, new GoTweenConfig()).setOnCompleteHandler(delegate (AbstractGoTween c)
			{
				// 改装的需要另外处理
				if (curInventoryType == InventoryType.Mod)
				{
					return;
				}

				// Applied 0.1 s after the switch. The tab is checked when the delay ends, so
				// switching to Mod in the meantime skips the push.
				extraModPanel.GetComponent<ScrollRect>().velocity = new Vector2(0,-800);
			});
	}

    /// <summary>
    /// 自动创建
    /// </summary>
    private void autoExtendInventoryItem(int curMaxCout)
    {
        if (inventoryItems == null)
        {
            inventoryItems = new List<UIInventoryItem>();
        }

        // The pool never shrinks; hideExtraInventoryItem deals with surplus items.
        if (inventoryItems.Count >= curMaxCout)
        {
            return;
        }

        int currentCount = inventoryItems.Count;
        int createCount = curMaxCout - currentCount;

        for (int i = 0; i < createCount; i++)
        {
            UIInventoryItem tempItem = null;

            tempItem = XUtils.Tools.instantiateUI(XGamePrefabs.instance.InventoryItem, inventoryItemParent).GetComponent<UIInventoryItem>();
            tempItem.inventoryDlg = this;
            // Example: with 4 existing items and a need for 7, items with idx 4, 5 and 6 are
            // created.
            tempItem.idx = currentCount + i;

            tempItem.button.onClick.RemoveAllListeners();
            // tempItem is declared inside the loop, so each listener captures its own item.
            tempItem.button.onClick.AddListener(() =>
                {
                    onInventoryItemClick(tempItem);
                });

            inventoryItems.Add(tempItem);
        }
    }

    /// <summary>
    /// 隐藏多余的
    /// </summary>
    private void hideExtraInventoryItem(int useCount)
    {
        if (inventoryItems.Count <= useCount)
        {
            return;
        }

        for (int i = useCount; i < inventoryItems.Count; i++)
        {
            inventoryItems[i].gameObject.SetActive(false);
        }
    }

	/// <summary>
	///   点击事件总入口
	/// </summary>
    public void onClick(GameObject go)
    {
		switch (go.name) {
		
			// 一般车的装备按钮
			case "EquipBtn":
				if (curInventoryItem != null) {
					curInventoryItem.equip();
				}
				break;

			// 预览按钮
			case "PreviewBtn":
				SingleModData tempModData = null;

				// 改装的tempModData是滑动框的数据，其他的tempModData是库存项的数据
				if (curInventoryType == InventoryType.Mod) {
					// In the Mod tab the data comes from the selected grid cell, otherwise from
					// the selected pooled item; whichever applies must be set before this button
					// can be clicked, since it is read without a null check.
					tempModData = curSelectGrid.singleMod;
				} else {
					tempModData = curInventoryItem.singleMod;
				}

                if (tempModData == null)
                    break;
				// 判断数据是否匹配
				var modCarName = tempModData.carName;

				// A mod tied to a car other than LocalDB.curCarIdx forces a car change first, so
				// ModShop previews on that car.
				if (!string.IsNullOrEmpty (modCarName)) {
					var idx = XGlobal.instance.getCarIdxByName (modCarName);

					if (LocalDB.curCarIdx != idx) {
						// 预览模式切换车
						// 强制更换一次车辆
						CarView.Instance.updateCurCar (idx,true,false);
					}
				}

				ModShopDlg.EnterModShopData tempData = new ModShopDlg.EnterModShopData ();
				tempData.upState = tempModData.UpState;
				tempData.saveKey = tempModData.saveKey;

				UIManager.Instance.ShowUI (UIType.Popup, UIPopup.ModShop.ToString (), tempData);
				// Kept so that show can reselect this item when the popup returns with data true.
				lastInventoryItem = curInventoryItem;
                break;

			case "UnlockCarBtn":
				// 改装的tempModData是滑动框的数据，其他的tempModData是库存项的数据
				if (curInventoryType == InventoryType.Mod) {
					tempModData = curSelectGrid.singleMod;
				} else {
					tempModData = curInventoryItem.singleMod;
				}

                if (tempModData == null)
                    break;
                // Closes this dialog through onBack, opens the garage screen unless it is already
                // on top, then switches to the mod's named car.
                onBack();
                if (!UIManager.Instance.GetTopScreenName().Equals(UIScreen.Garage.ToString()))
                {
                    UIManager.Instance.ShowUI(UIType.Screen, UIScreen.Garage.ToString());
                }
                CarView.Instance.updateCurCar(XGlobal.instance.getCarIdxByName(tempModData.carName), false, false);
                break;
		}
    }

    /// <summary>
    /// 刷新库存数据
    /// </summary>
    public void refreshInventory()
    {
        // The Mod tab refreshes only the selected detail item; the pooled tabs refresh every
        // active item.
        switch (curInventoryType)
        {
            // 改装
            case InventoryType.Mod:
                if (curSelectDetailInventoryItem != null)
                {
                    curSelectDetailInventoryItem.refreshInfo();
                }
                refreshDetailPage();
                break;

            case InventoryType.Wheel:
            case InventoryType.Decal:
            case InventoryType.NitroFx:
            case InventoryType.License:
                refreshAllItems();
                break;
        }
    }

    /// <summary>
    /// 刷新所有的库存项的UIInventoryItem
    /// </summary>
    public void refreshAllItems()
    {
		// Only the first curItemCount items, the ones active in the current tab, are refreshed.
		for (int i = 0; i < curItemCount; i++)
        {
            inventoryItems[i].refreshInfo();
        }
    }

    /// <summary>
    /// 库存项点击事件
    /// </summary>
    private void onInventoryItemClick(UIInventoryItem uIInventoryItem)
    {
        // Null is ignored; the selection is set through the item's pool index.
        if (uIInventoryItem != null)
        {
            // 记录当前点击的库存项对应的UIInventoryItem
            curInventoryItem = uIInventoryItem;
            setItemSelectState(uIInventoryItem.idx);
        }
    }

    /// <summary>
    /// 滑动框点击事件
    /// </summary>
    public void onModGridItemClick(UIInventoryItem uIInventoryItem)
    {
		// Stops the list's scroll so the clicked cell stays where it is.
		loopVerticalScroll.velocity = Vector2.zero;

        if (curSelectGrid != null)
        {
            curSelectGrid.setSelectState(false);
        }

        curSelectGrid = uIInventoryItem;

        bool carUnlock = false;         // 车辆是否解锁

        // Cells with no data, no car name or All use curCarIdx and are not highlighted; only cells
        // naming a car are highlighted and update curSelectCarIdx.
        if (curSelectGrid != null)
        {
			// 未指定车辆或All 按格子对应的车的解锁状态
            if (uIInventoryItem.singleMod == null || string.IsNullOrEmpty(uIInventoryItem.singleMod.carName) || uIInventoryItem.singleMod.carName.Equals("All"))
            {
				// 判断的是物品预设对应车辆的解锁状态
                carUnlock = XGameConfigs.instance.cars[curCarIdx].standard != null && LocalDB.isCarUnlocked(curCarIdx, XGlobal.instance.getCarNameByIdx(curCarIdx));
            }
			// 指定了车辆 获取车辆的ID
            else
            {
                curSelectCarIdx = XGlobal.instance.getCarIdxByName(uIInventoryItem.singleMod.carName);
                curSelectGrid.setSelectState(true);

                if (uIInventoryItem.singleMod != null)
                {
					// 获取指定车辆的解锁状态
                    carUnlock = XGameConfigs.instance.cars[curSelectCarIdx].standard != null && LocalDB.isCarUnlocked(curSelectCarIdx, uIInventoryItem.singleMod.carName);
                }
            }

			// 设置按钮的解锁状态
            setPreviewBtn(carUnlock);
            setUnlockCarBtn(!carUnlock);
        }
        else
        {
			// 设置按钮的解锁状态
            setPreviewBtn(false);
            setUnlockCarBtn(false);
        }
    }

	/// <summary>
	/// 设置预览按钮的状态
	/// </summary>
    private void setPreviewBtn(bool state)
    {
        previewBtn.SetActive(state);
    }

	/// <summary>
	/// 设置解锁按钮的状态
	/// </summary>
    private void setUnlockCarBtn(bool state)
    {
        unLockCarBtn.SetActive(state);
    }

    /// <summary>
    /// 获取某个车的总高度
    /// </summary>
    private float getModGridHeight(int targetGridCount)
    {
        // 单排的总高度
        float allHegiht = UIInventoryItem_Loop.gridHeight;
        // 算出来至少要有轮子数/每行的数量（计算行数）
        int rowCount = Mathf.CeilToInt((float)targetGridCount / UIInventoryItem_Loop.singleRowCount);

        // 根据规则，即使没有，也会留下两行的空间
        rowCount = Mathf.Clamp(rowCount, 2, rowCount);
        // 计算高度（高度根块+（行数-1）*间隔+两格的距离）
        var targetHeight = rowCount * allHegiht + UIInventoryItem_Loop.gridSpace_Y * (rowCount - 1) + UIInventoryItem_Loop.itemContentToTopHeight * 2;

        // Rows are ceil(count / singleRowCount) with a minimum of 2. Height is rows × gridHeight +
        // (rows - 1) × gridSpace_Y + 2 × itemContentToTopHeight; e.g. 7 mods at 4 per row give 2
        // rows, and 0 mods also give 2.
        return targetHeight;
    }
		
    /// <summary>
    /// 车辆的索引对应的滑动框的ScrollRect进度值
    /// </summary>
    private float getTargetCarHeigtNormalizedValue(int carIdx)
    {
        if (carIdx == 0)
        {
            return 0;
        }

        float targetHeight = 0;

        // The heights of all cars before carIdx add up to that car's offset; e.g. heights 300 and
        // 400 for car 2 give 700, which over a scroll height of 1400 returns 0.5.
        for (int i = 0; i < carIdx; i++)
        {
            targetHeight += modItemHeightList[i];
        }

        // Cars near the end whose offset passes the scroll range are capped at 1.
        if (targetHeight > allScrollHeight)
        {
            targetHeight = allScrollHeight;
        }

        return (targetHeight / allScrollHeight);
    }

	/// <summary>
	///   初始化
	/// </summary>
	private void init()
	{
		var allCar = XGameConfigs.instance.cars;

		modItemHeightList = new List<float>();

		int countTemp = 0;

		// 滑动视图的高度
		float height = 0;
		// 所有的高度
		allHeight = 0;

		// Each car's block counts its front and rear bumpers, hood, exhaust, side skirts and tail
		// mods; wheels and the other tabs' items are not included.
		for (int i = 0; i < allCar.Count; i++)
		{
			// 获取数量
			countTemp = 0;
			string carName = XGlobal.instance.getCarNameByIdx(i);

			// 车辆前保
			countTemp += XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.BumpersF, carName, true).Count;
			// 车辆后保
			countTemp += XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.BumpersR, carName, true).Count;
			// 引擎盖
			countTemp += XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.Hood, carName, true).Count;
			// 排气管
			countTemp += XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.Exhaust, carName, true).Count;
            // 侧裙
            countTemp += XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.SideSkirts, carName, true).Count;
			// 尾翼
			countTemp += XGlobal.instance.getSingleModDatas(LocalDB.UpStateCar.TAIL, carName, true).Count;

			height = getModGridHeight(countTemp);
			// The list order matches the car indices used by getTargetCarHeigtNormalizedValue.
			modItemHeightList.Add(height);

			allHeight += height;
		}

		// 滑动条总的滑动距离 = 总体的高度减去滚动框的高度
		allScrollHeight = allHeight - modPanel.GetComponent<RectTransform>().rect.size.y;
	}

	/// <summary>
	///   FixUpdate函数
	/// </summary>
    private void FixedUpdate()
    {
        // Caps vertical scroll speed at 1000 in either direction and keeps the horizontal part;
        // e.g. -1500 becomes -1000, while 600 is unchanged.
        if (loopVerticalScroll.velocity.y > 0)
        {
            if (loopVerticalScroll.velocity.y > 1000)
            {
                loopVerticalScroll.velocity = new Vector2(loopVerticalScroll.velocity.x, 1000);
            }
        }
        else
        {
            if (loopVerticalScroll.velocity.y < -1000)
            {
                loopVerticalScroll.velocity = new Vector2(loopVerticalScroll.velocity.x, -1000);
            }
        }
    }
}

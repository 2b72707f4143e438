/// <summary>
/// Holds string keys that name UI events, one static readonly field per event, so code that raises
/// an event and code that handles it can share one field instead of retyping the text. The class
/// has no methods or other state; each field's value is the string other code receives, and for
/// most fields it matches the field name.
/// </summary>
public class UIEventKey
{
    /// <summary>
    /// These are static readonly fields rather than const, so they are set when the class is first
    /// used and cannot appear where a compile-time constant is required, such as a case label or an
    /// attribute argument.
    /// </summary>
    public static readonly string CardSelectChanged = "CardSelectChanged";
    /// <summary>
    /// The value differs from the field name: code matching on the raw string must use
    /// "ItemSelectChanged", which is also distinct from the OnItemSelectChanged key below.
    /// </summary>
    public static readonly string InventorySelectChanged = "ItemSelectChanged";
    public static readonly string UseGiftBossSelectChanged = "UseGiftBossSelectChanged";
    public static readonly string CardInfoPanelClosed = "CardInfoPanelClosed";

    public static readonly string CloseAllPanel = "CloseAllPanel";
    public static readonly string CardRemove = "CardRemove";
    public static readonly string OnSlide = "OnSlide";
    public static readonly string OnHeroSelectPanelClose = "OnHeroSelectPanelClose";
    public static readonly string OnLevelPass = "OnLevelPass";
    public static readonly string OnItemSelectChanged = "OnItemSelectChanged";
    public static readonly string OnGuildDataChanged = "OnGuildDataChanged";
    public static readonly string OnGuildSelfRolaChanged = "OnGuildSelfRolaChanged";
    public static readonly string OnGuildIconSelected = "OnGuildIconSelected";
    public static readonly string OnGuildChatMsgReceive = "OnGuildChatMsgReceive";
    public static readonly string OnSkillChanged = "OnSkillChanged";
    public static readonly string OnJoinGuild = "OnJoinGuild";
    public static readonly string OnMailDataChanged = "OnMailDataChanged";
    public static readonly string OnActivityDataChanged = "OnActivityDataChanged";
    public static readonly string OnResisterDone = "OnResisterDone";
    public static readonly string OnBindDone = "OnBindDone";
    public static readonly string OnLoginQueueUp = "OnLoginQueueUp";
    public static readonly string OnFriendDataChanged = "OnFriendDataChanged";
    public static readonly string OnFriendApplyDataChanged = "OnFriendApplyDataChanged";
    public static readonly string OnRecommendFriendDataChanged = "OnRecommendFriendDataChanged";
    public static readonly string OnShopOpen = "OnShopOpen";
    public static readonly string OnTaskDataChanged = "OnTaskDataChanged";
    public static readonly string OnTaskReceived = "OnTaskReceived";
    public static readonly string OnHeroDataChanged = "OnHeroDataChanged";
    public static readonly string OnNewHeroAdd = "OnNewHeroAdd";
    public static readonly string OnRoleSceneHeroesShowed = "OnRoleSceneHeroesShowed";
    public static readonly string OnItemDataChanged = "OnItemDataChanged";
    public static readonly string OnHeroSizerPanelClose = "OnHeroSizerPanelClose";
    public static readonly string OnDrawCardPubChanged = "OnDrawCardPubChanged";
    public static readonly string OnReplayFavorite = "OnReplayFavorite";
    public static readonly string OnReplayPlay = "OnReplayPlay";
    public static readonly string OnBattleOver = "OnBattleOver";
    public static readonly string OnReplayRefreshData = "OnReplayRefreshData";
    public static readonly string OnReplayCreateID = "OnReplayCreateID";
    public static readonly string OnPlayerInfoChanged = "OnPlayerInfoChanged";
    public static readonly string OnUserChangeNamePanelClose = "OnUserChangeNamePanelClose";
    public static readonly string ChangeDockBtn = "ChangeDockBtn";
    public static readonly string OnPVPHeroSelectDone = "OnPVPHeroSelectDone";
    public static readonly string ClosePVPMatchingPanel = "ClosePVPMatchingPanel";
    public static readonly string OnDeleteFriendNumChanged = "OnDeleteFriendNumChanged";
    public static readonly string OnLoadingOver = "OnLoadingOver";
    /// <summary>
    /// The value "OnFindNewFriendBoss" differs from the field name, so a text search for one will
    /// not find the other.
    /// </summary>
    public static readonly string OnRefreshFriendBoss = "OnFindNewFriendBoss";
    public static readonly string OnChangeSideEffect = "OnChangeSideEffect";
    public static readonly string OnChangeSideEffectEnd = "OnChangeSideEffectEnd";

    public static readonly string OnStampChanged = "OnStampChanged";
    public static readonly string OnStampSelected = "OnStampSelected";
    public static readonly string OnStampIntensifySelecterChanged = "OnStampIntensifySelecterChanged";
    /// <summary>
    /// This key and OnStampIntensifySelecterChanged above hold different strings, so they name two
    /// separate events despite similar names.
    /// </summary>
    public static readonly string OnIntensifySelecterChangede = "OnIntensifySelecterChangede";

    public static readonly string OnSceneSwitch = "OnSceneSwitch";
    public static readonly string OnMainActiveBannerChanged = "OnMainActiveBannerChanged";

    public static readonly string OnCollectionTaskGetted = "OnCollectionTaskGetted";


    public static readonly string CultivateHeroChange = "CultivateHeroChange";
    public static readonly string OnRoleStampClick = "OnRoleStampClick";
    public static readonly string OnExpeditionMissionStart = "OnExpeditionMissionStart";
    public static readonly string OnExpeditionMissionFinish = "OnExpeditionMissionFinish";
    public static readonly string StampOperate = "StampOperate"; // 印记界面，以及培养界面 点击左右滑动事件传递
    public static readonly string EquipmentOperate = "EquipmentOperate";// 装备界面升级，注灵，转换 点击左右滑动事件传递
    public static readonly string GoToStampIntensify = "GoToStampIntensify"; // 角色界面 点击印记跳转到 
    public static readonly string OnBondReload = "OnBondReload";
    public static readonly string OnBondTaskReload = "OnBondTaskReload";
    public static readonly string OnBondListReload = "OnBondListReload";
    public static readonly string OnBondRefreshTicketChange = "OnBondRefreshTicketChange";
    public static readonly string OnBondCompleteTicketChange = "OnBondCompleteTicketChange";
    public static readonly string OnBondLvBreak = "OnBondLvBreak";
    public static readonly string OnBondExpAdded = "OnBondExpAdded";

    public static readonly string OnLabDataChanged = "OnLabDataChanged";
    public static readonly string OnLabResearchItemSelectChangde = "OnLabResearchItemSelectChangde";
    public static readonly string OnAdventureReload = "OnAdventureReload";
    public static readonly string OnAdventureListReload = "OnAdventureListReload";


    public static readonly string TriggerRedPoint = "TriggerRedPoint";
    public static readonly string RemoveRedPoint = "RemoveRedPoint";
    public static readonly string TriggerRedPointWithArgs = "TriggerRedPointWithArgs";
    public static readonly string RemoveRedPointWithArgs = "RemoveRedPointWithArgs";

    public static readonly string AllRequestActionOver = "AllRequestActionOver";

    public static readonly string OnOperationDataChanged = "OnOperationDataChanged";
    public static readonly string StoreCommodityChanged = "StoreCommodityChanged";

    public static readonly string OnAccountChanged = "OnAccountChanged";
    public static readonly string OnChangePasswordDone = "OnChangePasswordDone";
    public static readonly string OnValidCodeCD = "OnValidCodeCD";

    public static readonly string OnDailyTaskReload = "OnDailyTaskReload";
    public static readonly string OnDailyTaskListReload = "OnDailyTaskListReload";
    public static readonly string OnDailyTaskReceive = "OnDailyTaskReceive";

    public static readonly string OnSevenDayReload = "OnSevenDayReload";
    public static readonly string OnSevenDayGetReload = "OnSevenDayGetReload";
    public static readonly string OnSevenDayListReload = "OnSevenDayListReload";
    public static readonly string OnSevenDayReceive = "OnSevenDayReceive";
    public static readonly string OnSevenDayOpen = "OnSevenDayOpen";

    public static readonly string OnBuyPrivilegeOpen = "OnBuyPrivilegeOpen";
    public static readonly string OnBuyPrivilegeSuccess = "OnBuyPrivilegeSuccess";

    /// <summary>
    /// The value drops the "Main" part of the field name; "OnBackgroundChanged" is the string
    /// receivers get.
    /// </summary>
    public static readonly string OnMainBackgroundChanged = "OnBackgroundChanged";

    public static readonly string OnDrawCardPubDataChanged = "OnDrawCardPubDataChanged";
    public static readonly string OnDrawCardRewardGot = "OnDrawCardRewardGot";
    public static readonly string ChangeActivityPointsRewardPanelData = "ChangeActivityPointsRewardPanelData";

    public static readonly string OnStampSizerChanged = "OnStampSizerChanged";
    public static readonly string OnCharacterPicClick = "OnCharacterPicClick";
    public static readonly string OnArenaGetWinsReward = "OnArenaGetWinsReward";
    public static readonly string OnCollectionRewardGot = "OnCollectionRewardGot";
    public static readonly string OnBattleResultStatisticsPanelClose = "OnBattleResultStatisticsPanelClose";


    public static readonly string DrawCardAgain = "DrawCardAgain";
    public static readonly string OnPracticingTowerReload = "OnPracticingTowerReload";
    public static readonly string CloseStampDetail = "CloseStampDetail";
    public static readonly string OnStampSuitChange = "OnStampSuitChange";
    public static readonly string CloseStampSelectView = "CloseStampSelectView";
    public static readonly string OnStampLvUp = "OnStampLvUp";
    public static readonly string OnSignInDataReload = "OnSignInDataReload";

    public static readonly string OnFreindPointPresent = "OnFreindPointPresent";
    public static readonly string OnExpeditionExchange = "OnExpeditionExchange";

    public static readonly string OnlineRewardReload = "OnlineRewardReload";
    public static readonly string OnlineRewardGetAll = "OnlineRewardGetAll";

    public static readonly string OnAfterPaymentDataChanged = "OnAfterPaymentDataChanged";
    public static readonly string OnAfterPaymentDrawDataChanged = "OnAfterPaymentDrawDataChanged";

    public static readonly string OnStampSelectStatusChanged = "OnStampSelectStatusChanged";

    public static readonly string OnOperationExchange = "OnOperationExchange";

    public static readonly string OnNeedShowReview = "OnNeedShowReview";

    public static readonly string OnTreasureTasksReload = "OnTreasureTasksReload";
    public static readonly string OnTreasureRefreshMap = "OnTreasureRefreshMap";
    public static readonly string OnTreasureStartMap = "OnTreasureStartMap";
    public static readonly string OnTreasureTaskSelected = "OnTreasureTaskSelected";

    public static readonly string OnTreasureDiceResult = "OnTreasureDiceResult";

    public static readonly string StartTreasureResultAnimation = "StartTreasureResultAnimation";

    public static readonly string OnTreasureGiveUp = "OnTreasureGiveUp";
    public static readonly string OnTreasureGetGiftBox = "OnTreasureGetGiftBox";
    public static readonly string OnTreasureMapInfoReload = "OnTreasureMapInfoReload";

    public static readonly string CombineChangeSelect = "CombineChangeSelect";

    public static readonly string DancingPartyPlayerDataChanged = "DancingPartyPlayerDataChanged";
    public static readonly string DancingPartyRoomChanged = "DancingPartyRoomChanged";
    public static readonly string DancingPartyOneRoomChanged = "DancingPartyOneRoomChanged";
    public static readonly string DancingPartyRoomSelect = "DancingPartyRoomSelect";
    public static readonly string DancingPartySelectHero = "DancingPartySelectHero";
    public static readonly string DancingPartySelectHeroDone = "DancingPartySelectHeroDone";

    public static readonly string OnHallOfFameListGot = "OnHallOfFameListGot";
    public static readonly string OnHallOfFameOneDataGot = "OnHallOfFameOneDataGot";

    public static readonly string OnIconSelect = "OnIconSelect";
    public static readonly string OnFrameSelect = "OnFrameSelect";

    public static readonly string OnGetPushConfig = "OnGetPushConfig";

    public static readonly string OnHallowEquipClick = "OnHallowEquipClick";
    public static readonly string OnHallowDataChanged = "OnHallowDataChanged";
    public static readonly string OnHallowHeroClick = "OnHallowHeroClick";
    /// <summary>
    /// SelectHero and SelectHeroDone hold strings distinct from the DancingPartySelectHero pair, so
    /// handlers for one pair are not triggered by the other.
    /// </summary>
    public static readonly string SelectHero = "SelectHero";
    public static readonly string SelectHeroDone = "SelectHeroDone";
    public static readonly string LabyrinthPkResult = "LabyrinthPkResult";
    public static readonly string OnHallowFragmentUnlock = "OnHallowFragmentUnlock";
    public static readonly string OnHallowLvUp = "OnHallowLvUp";
    public static readonly string OnLabyrinthExchange = "OnLabyrinthExchange";
    public static readonly string OnHallowHeroEquip = "OnHallowHeroEquip";

    public static readonly string OnCampaignAreaClick = "OnCampaignAreaClick";
    public static readonly string SelectCampaignArea = "SelectCampaignArea";
    public static readonly string OnCampaignClick = "OnCampaignClick";
    public static readonly string OnCampaignHeroSelectChanged = "OnCampaignHeroSelectChanged";
    public static readonly string OnCampaignSelectHeroClick = "OnCampaignSelectHeroClick";
    public static readonly string OnSecretRegionExchange = "OnSecretRegionExchange";

    public static readonly string OnCampaignMapMoveClick = "OnCampaignMapMoveClick";
    public static readonly string OnCampaignTaskGoToClick = "OnCampaignTaskGoToClick";
    public static readonly string OnPVEPanelClose = "OnPVEPanelClose";

    public static readonly string GuildWarStatusChangde = "GuildWarStatusChangde";
    public static readonly string GuildWarFormationsChangde = "GuildWarFormationsChangde";
    /// <summary>
    /// No other field here holds this value; OnCampaignHeroSelectChanged is a separate key.
    /// </summary>
    public static readonly string OnHeroSelectChanged = "OnHeroSelectChanged";
    public static readonly string GuildWarIslandDataChange = "GuildWarIslandDataChange";
    public static readonly string GuildWarResourceChanege = "GuildWarResourceChanege";
    public static readonly string GuildWarHeroChanege = "GuildWarHeroChanege";
    public static readonly string GuildWarTeamChanege = "GuildWarTeamChanege";
    public static readonly string GuildWarTeamSelect = "GuildWarTeamSelect";

    public static readonly string OnKoreaPersistLogin = "OnKoreaPersistLogin";
    public static readonly string OnKoreaUserAgree = "OnKoreaUserAgree";

    public static readonly string OnJapanShopSetAge = "OnJapanShopSetAge";
    public static readonly string OnJapanLogin = "OnJapanLogin";
    public static readonly string FastAlchemyAgain = "FastAlchemyAgain";
    public static readonly string OnCharacterSizerClose = "OnCharacterSizerClose";
    public static readonly string OnHelixHeroPowerAttSelectChangde = "OnHelixHeroPowerAttSelectChangde";
    public static readonly string OnSetCurServer = "OnSetCurServer";
    public static readonly string OnAncientRelicsReward = "OnAncientRelicsReward";
    public static readonly string OnAncientRelicsRefresh = "OnAncientRelicsRefresh";

    public static readonly string OnEquipmentUpSelectChanged = "OnEquipmentUpSelectChanged";
    public static readonly string OnEquipmentUpClick = "OnEquipmentUpClick";
    public static readonly string OnEquipmentUp = "OnEquipmentUp";
    public static readonly string OnEquipmentItemSelectChanged = "OnEquipmentItemSelectChanged";// 装备页面强化，转换，注灵 点击推荐的装备时 
    public static readonly string EquipmentUpHeroChange = "EquipmentUpHeroChange";// 装备页面强化，转换 强化当前选择的英雄
    public static readonly string CloseEquipmentUpHeroTips = "CloseEquipmentUpHeroTips";
    public static readonly string EquipmentUpEquipmentChange = "EquipmentUpEquipmentChange";

    public static readonly string EquipmentBoxChanged = "EquipmentBoxChanged";
    public static readonly string EquipmentBoxKeyChanged = "EquipmentBoxKeyChanged";
    public static readonly string EquipmentBoxInventoryChanged = "EquipmentBoxInventoryChanged";
    public static readonly string EquipmentBoxSelectChanged = "EquipmentBoxSelectChanged";

    public static readonly string OnEquipmentChanged = "OnEquipmentChanged";
    public static readonly string OnCampaignResetNumChanged = "OnCampaignResetNumChanged";


}

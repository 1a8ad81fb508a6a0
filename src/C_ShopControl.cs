/*
 * Runs the creature shop and the skill-upgrade shop. It writes prices into labels and C_Price
 * components, enables buy buttons from the two static balances in C_GameData and from free space,
 * orders the creature buttons in the scroll list, and applies skill purchases. Buttons, price
 * labels and skill data sit in parallel lists matched by index, so their inspector order must
 * agree. Start stores each creature button's IPS and reverses the creature list; Init prices
 * skills and f_Start prices creatures. Each purchase changes a level and a balance, then reprices
 * skills and refreshes which buttons can be clicked.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PSV;
using UnityEngine;
using UnityEngine.UI;


public class C_ShopControl : MonoBehaviour {


    /// <summary>
    /// Set in Awake; with more than one shop in the scene, the last one to wake is the one other
    /// scripts reach.
    /// </summary>
    public static C_ShopControl instance;
    /// <summary>
    /// Coin price labels; index i pairs with ml_bearShopButtonsCoin[i] in f_Start and with the
    /// index passed to C_GameData.f_CalculatePrice.
    /// </summary>
    public List<Text> ml_PriceText = new List<Text>();
    /// <summary>
    /// Gem price labels; index i pairs with ml_bearShopButtonsCry[i] and ml_BearPriceStartCry[i].
    /// </summary>
    public List<Text> ml_PriceCryText = new List<Text>();

    /// <summary>
    /// Matched by index with C_GameData.ml_ShopItem; the last element whose panel is active sets
    /// the range for the rewarded offer in f_checkRewarded.
    /// </summary>
    public List<ShopElement> ml_ShopElement = new List<ShopElement>();


    public Text m_BearAutoGrade;
    public Text m_BearAutoCreate;
    public Text m_BearCollide;
    public Text m_IdeaFastLvlText;
    public Text m_tractorCollectText;
    public Text PowerUpTimeText;
    public Text PowerUpDalayText;

    public Image m_BearAutoGradeImage;
    public Image IdeaFast;
    public Image NewBear;
    public Image BearCollide;
    public Image TractorCollect;
    public Image PowerUpTime;
    public Image PowerUpDalay;
    public Scrollbar _scrollContent;
    /// <summary>
    /// Creature index saved by ShowRewardedAdAmob and spawned by RewardedComplete; a second call
    /// before the ad finishes overwrites it.
    /// </summary>
    public int rewarded_indexBear;
   
    public List<Text> ml_SkilsPriseText = new List<Text>();
    public List<Text> ml_SkilsCryPriseText = new List<Text>();
    /// <summary>
    /// Skill data indexed alongside both skill price label lists and both skill button lists; a
    /// level of zero decides whether f_SetStart or f_SetSkilPrice writes its coin price.
    /// </summary>
    public List<SkillsItemShopSerial> ml_priceSkil = new List<SkillsItemShopSerial>();
   
    /// <summary>
    /// Each button carries a C_Price and a child named Plus whose interactable state mirrors it;
    /// Start reverses this list's order.
    /// </summary>
    public List<Button> ml_bearShopButtonsCoin = new List<Button>();
    public List<Button> ml_bearShopButtonsCry = new List<Button>();

    public List<Button> ml_skillsShopButtonsCoin = new List<Button>();
    public List<Button> ml_skillsShopButtonsCry = new List<Button>();
    
    

    private void Awake()
    {
        instance = this;
    }

    public void OnEnable()
    {
        // Subscribing on enable and removing on disable keeps the static ad event from calling
        // this shop while it is inactive or destroyed.
        ManagerGoogle.OnRewardedComplete += RewardedComplete;
    }

    public void OnDisable()
    {
        ManagerGoogle.OnRewardedComplete -= RewardedComplete;
    }    

    public void RewardedComplete()
    {
        // Spawns the creature whose index was stored before the ad, at the position f_SetPosBear
        // returns.
        C_InitGame.Instance.f_InitNewBear(rewarded_indexBear, C_InitGame.Instance.f_SetPosBear(), null, false);
    }

    public void ShowRewardedAdAmob(int ind)
    {
        // Stored before the ad is shown because the completion event carries no index.
        rewarded_indexBear = ind;
        ManagerGoogle.ShowRewardedVideoAd(false, false);
    }

    void Start()
    {
        for (int i = 0; i < ml_bearShopButtonsCoin.Count; i++)
        {
            // Copies each button's IPS from ml_IPSF by position before the list is reversed below,
            // so ml_IPSF needs at least as many entries as there are coin buttons; the int cast
            // drops any fraction.
            ml_bearShopButtonsCoin[i].gameObject.GetComponent<C_Price>().IPS = (int) C_GameData.Instance.ml_IPSF[i];
        } 
        
        // Reverses the coin list and the matching scroll order; every later index into
        // ml_bearShopButtonsCoin sees the reversed order.
        f_SortingItemsBear3();
        
        
    }

    public void Init()
    {
        // f_SetSkilPrice covers skills already levelled and f_SetStart those at level zero, so
        // between them every coin skill label gets a price.
        f_SetSkilPrice();
        f_SetStart();
    }

    public void f_SetEnabledButtonsInBearShop() 
    {
        foreach (var elem in ml_bearShopButtonsCoin)
        {
            // Coin buttons compare the stored C_Price value with the soft balance; an equal price
            // counts as affordable.
            bool b = elem.gameObject.GetComponent<C_Price>()._value <= C_GameData.m_BearIdea;

            // An affordable creature still stays disabled when HaveFreePlace reports no room for
            // its bearId.
            if (!C_GameData.Instance.HaveFreePlace(elem.gameObject.GetComponent<C_Price>().bearId))
            {
                b = false;
            }

            elem.interactable = b;
            // The child named Plus takes the same state as its parent button.
            C_GameController.Search(elem.transform, "Plus").GetComponent<Button>().interactable = b;
        }

        foreach (var element in ml_bearShopButtonsCry)
        {
            // Gem buttons read their price from the first child Text rather than from C_Price, so
            // that text must be a plain integer; int.Parse throws on anything else.
            bool b = int.Parse(element.gameObject.transform.GetChild(0).GetComponent<Text>().text)
                <= C_GameData.m_BearCry;

            if (!C_GameData.Instance.HaveFreePlace(element.gameObject.GetComponent<C_Price>().bearId))
            {
                b = false;
            }
            element.interactable = b;
            C_GameController.Search(element.transform, "Plus").GetComponent<Button>().interactable = b;
        }
        C_SkillsPanelControl.instance.CheckMaxLvlAll();
    }

    public void f_SetEnabledButtonsInSkillsShop() 
    {
        foreach (var elem in ml_skillsShopButtonsCoin)
        {
            
            // Skill buttons skip the free-space check, so only the balance decides.
            bool b = elem.gameObject.GetComponent<C_Price>()._value <= C_GameData.m_BearIdea;
            elem.interactable = b;
            C_GameController.Search(elem.transform, "Plus").GetComponent<Button>().interactable = b;
        }

        foreach (var element in ml_skillsShopButtonsCry)
        {
            bool b = int.Parse(element.gameObject.transform.GetChild(0).GetComponent<Text>().text)
                <= C_GameData.m_BearCry;
            element.interactable = b;
            C_GameController.Search(element.transform, "Plus").GetComponent<Button>().interactable = b;
        }
        C_SkillsPanelControl.instance.CheckMaxLvlAll();
    }

    /// <summary>
    /// Orders enabled coin buttons so the ones tied for the highest IPS come first, then the ones
    /// whose price differs from the first-ranked button's price, then all disabled buttons. Each
    /// button's parent is moved to the end in that sequence. The queries are deferred, so with no
    /// enabled buttons First is never evaluated and only disabled buttons move.
    /// </summary>
    public void f_SortingItemsBear()
    {
        
        _scrollContent.value = 1f;
        var interactableButtons = ml_bearShopButtonsCoin.Where(i => i.interactable);
        var disabledButtons = ml_bearShopButtonsCoin.Where(i => i.interactable == false);
        var desc_performance = interactableButtons.OrderByDescending(i => i.gameObject.GetComponent<C_Price>().IPS);
        var firstHighPerfomance = from i in desc_performance where i.gameObject.GetComponent<C_Price>().IPS 
                                                            == desc_performance.First().gameObject.GetComponent<C_Price>().IPS 
                                  select i;
        
        // Example: enabled A (IPS 10, price 5), B (IPS 10, price 7), C (IPS 4, price 5).
        // OrderByDescending is stable, so A ranks first; the top-IPS group is A and B, and this
        // group is B alone. C falls in neither group, so its parent is never moved and ends up
        // ahead of every moved button.
        var otherPriceButtons = from i in desc_performance where i.gameObject.GetComponent<C_Price>()._value 
                                                               != desc_performance.First().gameObject.GetComponent<C_Price>()._value
                                  select i;

        
        var firstHighByIPS = firstHighPerfomance.OrderByDescending(i => i.gameObject.GetComponent<C_Price>().IPS);
        var otherPriceByIPS = otherPriceButtons.OrderByDescending(i => i.gameObject.GetComponent<C_Price>().IPS);
        List<Button> sortedButtons = firstHighByIPS.ToList();
        sortedButtons.AddRange(otherPriceByIPS);
        sortedButtons.AddRange(disabledButtons);
        
        foreach (var button in sortedButtons)
        {
            // Moving each parent to the end in turn leaves the parents in list order at the tail
            // of their container; a button listed twice, like B above, ends at its second
            // position.
            button.gameObject.transform.parent.SetAsLastSibling();
        }

    }

    /// <summary>
    /// Picks one creature near the last shop element whose panel is active and shows the
    /// rewarded-ad button on it, but only when an ad is ready.
    /// </summary>
    public void f_checkRewarded()
    {
        int lastActive = 0;
        for (int i = 0; i < ml_ShopElement.Count; i++)
        {
            if (ml_ShopElement[i].panel.activeSelf)
            {
                // Ends on the highest index whose panel is active, or stays 0 if none is.
                lastActive = i;
            }
        }

        int start = 0;
        if (lastActive-2<0)
        {
            start = 0;
        }
        else
        {
            start = lastActive - 2;
        }
        
        
        
        // Random.Range with ints excludes the upper bound, so g runs from two below lastActive up
        // to lastActive. Example: lastActive 4 gives start 2 and g in 2..4; lastActive 1 gives
        // start 0 and g in 0..1.
        int g = UnityEngine.Random.Range(start,lastActive+1);

        foreach (var button in ml_bearShopButtonsCoin)
        {
            // Every rewarded button is hidden first, so at most one shows after this call.
            button.gameObject.GetComponent<C_Price>()._rewardedButton.SetActive(false);
        }
        
        if (ManagerGoogle.IsRewardedReady())
        {
            // Once Start has reversed the list, Count - 1 - g addresses the g-th coin button in
            // inspector order; with 10 buttons and g of 3 that is index 6. g must stay below
            // Count, or the index goes negative.
            ml_bearShopButtonsCoin[ml_bearShopButtonsCoin.Count - 1 - g].gameObject.GetComponent<C_Price>()
              ._rewardedButton.SetActive(true);   
        }

    }

    /// <summary>
    /// Orders enabled coin buttons by their price scaled to the highest-IPS button, cheapest first,
    /// then the disabled buttons. Unlike f_SortingItemsBear, First is evaluated eagerly here, so at
    /// least one coin button must be interactable or it throws.
    /// </summary>
    public void f_SortingItemsBear2()
    {
        
        _scrollContent.value = 1f;
        var interactableButtons = ml_bearShopButtonsCoin.Where(i => i.interactable);
        var disabledButtons = ml_bearShopButtonsCoin.Where(i => i.interactable == false);
        var desc_performance = interactableButtons.OrderByDescending(i => i.gameObject.GetComponent<C_Price>().IPS);


        var firstHighPerfomance = desc_performance.First();


        for (int i = 0; i < interactableButtons.ToList().Count; i++)
        {

            // Reset before adding, so a value from an earlier sort is not carried over.
            interactableButtons.ToList()[i].GetComponent<C_Price>()._priceRealwithIPS = 0;
            // Integer division gives how many of this creature the top one is worth. Example: top
            // IPS 100, this IPS 30 and price 50 give remain 3 and a real price of 150. If this IPS
            // exceeds the top one's, remain is 0 and so is the real price. Every enabled button
            // needs a nonzero IPS.
            int remain = firstHighPerfomance.gameObject.GetComponent<C_Price>().IPS / 
                         interactableButtons.ToList()[i].GetComponent<C_Price>().IPS;
            interactableButtons.ToList()[i].GetComponent<C_Price>()._priceRealwithIPS += interactableButtons.ToList()[i].GetComponent<C_Price>()._value *remain;
            
            
            
        }

        // OrderBy is stable, so equal real prices keep their order in the coin list.
        var byRealPrice = interactableButtons.OrderBy(i => i.gameObject.GetComponent<C_Price>()._priceRealwithIPS);


        

        List<Button> sortedButtons = byRealPrice.ToList();
        sortedButtons.AddRange(disabledButtons);
        
        foreach (var button in sortedButtons)
        {
            button.gameObject.transform.parent.SetAsLastSibling();
        }

    }

    /// <summary>
    /// Reverses the coin list in place and gives each button's parent the matching sibling index,
    /// so the scroll order follows the reversed list. A second call restores the original order.
    /// </summary>
    public void f_SortingItemsBear3()
    {
        ml_bearShopButtonsCoin.Reverse();
        for (int i = 0; i < ml_bearShopButtonsCoin.Count; i++)
        {
            ml_bearShopButtonsCoin[i].gameObject.transform.parent.SetSiblingIndex(i);    
        }
        

    }


    /// <summary>
    /// Writes coin prices from f_CalculatePrice and gem prices from the start table into both the
    /// labels and the C_Price values. It then activates the shop elements marked active and
    /// recomputes button states. Prices are stored before the enabling pass because that pass reads
    /// them. Each button list must be at least as long as its label list.
    /// </summary>
    public void f_Start()
    {
        for (int i = 0; i < ml_PriceText.Count; i++)
        {
            var t = C_GameData.Instance.f_CalculatePrice(i);
            ml_bearShopButtonsCoin[i].gameObject.GetComponent<C_Price>()._value = t;
            // Coin labels go through f_Format with F0, while gem labels below use plain ToString,
            // so gem-button enabling can parse them back.
            ml_PriceText[i].text = C_GameController.Instance.f_Format(t, "F0");
            
        }

        for (int i = 0; i < ml_PriceCryText.Count; i++)
        {
            // Gem prices come straight from the start table, truncated to int.
            var t =  (int)C_GameData.Instance.ml_BearPriceStartCry[i];
            ml_bearShopButtonsCry[i].gameObject.GetComponent<C_Price>()._value = t;
            ml_PriceCryText[i].text = t.ToString();
            
        }
        
        f_InitShopElementOnStart();
        f_SetEnabledButtonsInBearShop();
    }

    /// <summary>
    /// Reprices skills whose level is not zero: coin price from priceIdea and gem price from price,
    /// into both labels and C_Price values. After a purchase the bought skill's level is nonzero,
    /// so this also refreshes the skill buttons for f_BuyItemIdea.
    /// </summary>
    public void f_SetSkilPrice()
    {
        
        for (int i = 0; i < ml_SkilsPriseText.Count; i++)
        { 
            
            if (ml_priceSkil[i].m_lvlPUp != 0)
            {
                ml_SkilsPriseText[i].text = C_GameController.Instance.f_Format(ml_priceSkil[i].priceIdea, "F0");
                ml_skillsShopButtonsCoin[i].gameObject.GetComponent<C_Price>()._value = ml_priceSkil[i].priceIdea;
                f_SetEnabledButtonsInSkillsShop();
            }
            
        }
        
        
        
        for (int i = 0; i < ml_SkilsCryPriseText.Count; i++)
        {
            
            
            
            if (ml_priceSkil[i].m_lvlPUp != 0)
            {
                // The label shows price truncated to int while C_Price keeps it as a decimal;
                // gem-button enabling reads the label, so the truncated figure is the one compared
                // with the balance.
                ml_SkilsCryPriseText[i].text = ((int)ml_priceSkil[i].price).ToString();
                ml_skillsShopButtonsCry[i].gameObject.GetComponent<C_Price>()._value = (decimal)ml_priceSkil[i].price;
                f_SetEnabledButtonsInSkillsShop();
            }
            
        }
    }

    /// <summary>
    /// Prices only the coin labels of skills still at level zero; their gem labels are left as they
    /// are.
    /// </summary>
    public void f_SetStart()
    {
        
        for (int i = 0; i < ml_SkilsPriseText.Count; i++)
        { 
            
            if (ml_priceSkil[i].m_lvlPUp == 0)
            {
                ml_SkilsPriseText[i].text = C_GameController.Instance.f_Format(ml_priceSkil[i].priceIdea, "F0");
                ml_skillsShopButtonsCoin[i].gameObject.GetComponent<C_Price>()._value = ml_priceSkil[i].priceIdea;
                f_SetEnabledButtonsInSkillsShop();
            }
            
        }

        
    }

    /// <summary>
    /// Recomputes one coin price, writes the new label and C_Price value, and refreshes the
    /// creature buttons. It then pulses the label to 1.3 times its current scale and back to 1, over
    /// 0.2 seconds each.
    /// </summary>
    public void f_SetNewPrice(int count)
    {
        // Completes and kills tweens on this label first, so a new pulse does not start from the
        // middle of an old one.
        ml_PriceText[count].transform.DOKill(true);
        var t = C_GameData.Instance.f_CalculatePrice(count);
        ml_PriceText[count].text = C_GameController.Instance.f_Format(t, "F0");
        // Relies on the label's parent holding the C_Price of the same coin button.
        ml_PriceText[count].transform.parent.GetComponent<C_Price>()._value = t;
        f_SetEnabledButtonsInBearShop();

        Sequence seq = DOTween.Sequence();
        seq.Insert(0f, ml_PriceText[count].transform.DOScale(ml_PriceText[count].transform.localScale * 1.3f, 0.2f));
        // Scales back to exactly 1, not to the starting scale, so the label is expected to rest at
        // scale 1.
        seq.OnComplete(() => { ml_PriceText[count].transform.DOScale(1, 0.2f); });
    }

    /// <summary>
    /// Works like f_SetNewPrice for a gem price from f_CalculatePriceForCry, written as plain text
    /// so gem-button enabling can parse it.
    /// </summary>
    public void f_SetNewCryPrice(int count)
    {
        ml_PriceCryText[count].transform.DOKill(true);
        var t = C_GameData.Instance.f_CalculatePriceForCry(count);
        ml_PriceCryText[count]
            .text = t.ToString();
        ml_PriceCryText[count].transform.parent.GetComponent<C_Price>()._value = t;
        f_SetEnabledButtonsInBearShop();

        Sequence seq = DOTween.Sequence();
        seq.Insert(0f, ml_PriceCryText[count].transform.DOScale(ml_PriceCryText[count].transform.localScale * 1.3f, 0.2f));
        seq.OnComplete(() => { ml_PriceCryText[count].transform.DOScale(1, 0.2f); });
    }

    #region Buy()

    /// <summary>
    /// Activates each shop element whose matching ml_ShopItem entry is active; ml_ShopItem needs at
    /// least as many entries as ml_ShopElement.
    /// </summary>
    public void f_InitShopElementOnStart()
    {
        for (int i = 0; i < ml_ShopElement.Count; i++)
        {
            if (C_GameData.Instance.ml_ShopItem[i].isActive)
            {
                ml_ShopElement[i].f_OnEnebled();
            }
        }
    }

    /// <summary>
    /// Applies a gem-priced skill upgrade chosen by arg: 0 ButtonCreate, 1 ButtomIdeaFast, 2
    /// ButtonCollide, 3 ButtomIdeaTrucktor, 4 ButtonPowerUpTime, 5 ButtonPowerUpTDalay, 6
    /// ButtonCreateGrade. A case runs only while the gem balance covers the skill's price and the
    /// level is below m_maxLvl. It raises the level, shows it, marks the skill bought, opens its entry and
    /// takes the skill's price from m_BearCry. Gem prices are not changed here. Any other arg changes
    /// no skill.
    /// </summary>
    public void f_BuyItem(int arg)
    {
        // The tutorial step and the sound happen even when the guard below rejects the purchase.
        C_TutorialController.Instance.f_NextStep();
        AudioController.PlaySound("Menus_sound_01", StreamGroup.FX,1);
        switch (arg)
        {
            case 0:

                if (C_GameData.m_BearCry >= (int)C_SkillsPanelControl.instance.ButtonCreate.m_data.price &&
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_IsActive = true;

                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_lvlPUp++;
                    m_BearAutoCreate.text = C_SkillsPanelControl.instance.ButtonCreate.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_IsBuy = true;
                    C_SkillsPanelControl.instance.f_OpenBearAutoCreate(true);
                    // The balance pays the stored price truncated to int.
                    C_GameData.m_BearCry -= (int)C_SkillsPanelControl.instance.ButtonCreate.m_data.price;
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                   
                }

                break;
            case 1:
                if (C_GameData.m_BearCry >= (int)C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.price && C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_lvlPUp++;
                    m_IdeaFastLvlText.text =
                        C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_IsBuy = true;
                    C_SkillsPanelControl.instance.f_OpenIdeaFast(true);
                    C_GameData.m_BearCry -= (int)C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.price;
                    if (!C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_IsBuy)
                    {
                        C_GameController.Instance.f_AutoButClick(ButtonType.eBearIdeaFast);
                    }

                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                   
                }

                break;

            case 2:

                if (C_GameData.m_BearCry >= (int)C_SkillsPanelControl.instance.ButtonCollide.m_data.price &&
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_lvlPUp++;
                    m_BearCollide.text = C_SkillsPanelControl.instance.ButtonCollide.m_data.m_lvlPUp.ToString();
                    C_GameData.m_BearCry -= (int)C_SkillsPanelControl.instance.ButtonCollide.m_data.price;
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsBuy = true;
                    C_SkillsPanelControl.instance.f_OpenBearColllide(true);
                    if (!C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsBuy)
                    {
                        C_GameController.Instance.f_AutoButClick(ButtonType.eBearCollide);
                    }

                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {

                }

                break;
            case 3:
                if (C_GameData.m_BearCry >= (int)C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.price && C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data
                        .m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_lvlPUp++;
                    m_tractorCollectText.text =
                        C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_IsBuy = true;
                    C_GameData.m_BearCry -= (int)C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.price;
                    C_SkillsPanelControl.instance.f_OpenTractorInShop(
                        C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_IsBuy);
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                   
                }

                break;
            
            
            case 4:
                if (C_GameData.m_BearCry >= (int)C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.price && C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_lvlPUp++;
                    // Cases 4 and 5 also pass the new level to C_PowerUpManager, so power-up
                    // timing follows it.
                    C_PowerUpManager.Instance.f_SetNewTimePower(C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data
                        .m_lvlPUp);
                    PowerUpTimeText.text =
                        C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_IsBuy = true;
                    C_GameData.m_BearCry -= (int)C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.price;
                    C_SkillsPanelControl.instance.f_OpenTimePowernShop(
                        C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_IsBuy);
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                   
                }

                break;
            
            case 5:
                if (C_GameData.m_BearCry >= (int)C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.price && C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_lvlPUp++;
                    C_PowerUpManager.Instance.f_SetNewTimeDalay(C_SkillsPanelControl.instance
                        .ButtonPowerUpTDalay.m_data.m_lvlPUp);
                    PowerUpDalayText.text =
                        C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_IsBuy = true;
                    C_GameData.m_BearCry -= (int)C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.price;
                    C_SkillsPanelControl.instance.f_OpenTimePowerDalayShop(
                        C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_IsBuy);
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                }

                break;
            
            
            
            case 6:
                if (C_GameData.m_BearCry >= (int)C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.price && C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_IsActive = true;

                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_lvlPUp++;
                    m_BearAutoGrade.text = C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_IsBuy = true;
                    C_SkillsPanelControl.instance.f_OpenBearAutoCreateGrade(true);
                    C_GameData.m_BearCry -= (int)C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.price;
                    // Case 6 also passes the new level on as the auto-create grade.
                    C_SkillsPanelControl.instance.f_SetNewGradeAutoCreate(
                        C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_lvlPUp);
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                    
                }

                break;
            
            
            
        }
        // Refreshes skill labels and button states after every branch, including a rejected or
        // unknown arg.
        f_SetSkilPrice();
        f_SetEnabledButtonsInSkillsShop();
    }

    /// <summary>
    /// Soft-currency counterpart of f_BuyItem, with the same arg mapping and guards, checked
    /// against m_BearIdea instead. After taking the current priceIdea from that balance, each case
    /// raises priceIdea for the next level: by 6.5 for args 0 and 3, by 10 for the others. Only
    /// f_SetSkilPrice follows, and it also refreshes skill button states because the bought skill
    /// now has a nonzero level.
    /// </summary>
    public void f_BuyItemIdea(int arg)
    {
        C_TutorialController.Instance.f_NextStep();
        AudioController.PlaySound("Menus_sound_01", StreamGroup.FX,1);
        switch (arg)
        {
            case 0:

                if (C_GameData.m_BearIdea >= C_SkillsPanelControl.instance.ButtonCreate.m_data.priceIdea &&
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_IsActive = true;

                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_lvlPUp++;
                    m_BearAutoCreate.text = C_SkillsPanelControl.instance.ButtonCreate.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_IsBuy = true;
                    C_SkillsPanelControl.instance.f_OpenBearAutoCreate(true);
                    // Example: a priceIdea of 200 takes 200 from the balance here and becomes 1300
                    // for the next level; in the ×10 cases it would become 2000.
                    C_GameData.m_BearIdea -= (long)C_SkillsPanelControl.instance.ButtonCreate.m_data.priceIdea;
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.priceIdea *= 6.5m;
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                    
                }

                break;
            case 1:
                if (C_GameData.m_BearIdea >= C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.priceIdea && C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_lvlPUp++;
                    m_IdeaFastLvlText.text
                        = C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_IsBuy = true;
                    C_SkillsPanelControl.instance.f_OpenIdeaFast(true);
                    // The int casts in cases 1, 3, 4 and 5 need priceIdea to stay within int
                    // range, since a decimal-to-int conversion throws OverflowException beyond it;
                    // cases 0 and 6 cast to long.
                    C_GameData.m_BearIdea -= (int)C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.priceIdea;
                    C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.priceIdea *= 10;
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                    
                }

                break;

            case 2:

                if (C_GameData.m_BearIdea >= C_SkillsPanelControl.instance.ButtonCollide.m_data.priceIdea &&
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_lvlPUp++;
                    m_BearCollide.text = C_SkillsPanelControl.instance.ButtonCollide.m_data.m_lvlPUp.ToString();
                    C_GameData.m_BearIdea -= C_SkillsPanelControl.instance.ButtonCollide.m_data.priceIdea;
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsBuy = true;
                    C_SkillsPanelControl.instance.f_OpenBearColllide(true);
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.priceIdea *= 10;
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                   
                }

                break;
            case 3:
                if (C_GameData.m_BearIdea >= C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.priceIdea && C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_lvlPUp++;
                    m_tractorCollectText.text =
                        C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_IsBuy = true;
                    C_GameData.m_BearIdea -= (int)C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.priceIdea;
                    C_SkillsPanelControl.instance.f_OpenTractorInShop(
                        C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.m_IsBuy);
                    C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data.priceIdea *= 6.5m;
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                   
                }

                break;
            
            
            case 4:
                if (C_GameData.m_BearIdea >= C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.priceIdea && C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_lvlPUp++;
                    C_PowerUpManager.Instance.f_SetNewTimePower(C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data
                        .m_lvlPUp);
                    PowerUpTimeText.text =
                        C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_IsBuy = true;
                    C_GameData.m_BearIdea -= (int)C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.priceIdea;
                    C_SkillsPanelControl.instance.f_OpenTimePowernShop(
                        C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.m_IsBuy);
                    C_SkillsPanelControl.instance.ButtonPowerUpTime.m_data.priceIdea *= 10;
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {

                }

                break;
            
            case 5:
                if (C_GameData.m_BearIdea >= C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.priceIdea && C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_lvlPUp++;
                    C_PowerUpManager.Instance.f_SetNewTimeDalay(C_SkillsPanelControl.instance
                        .ButtonPowerUpTDalay.m_data.m_lvlPUp);
                    PowerUpDalayText.text =
                        C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_IsBuy = true;
                    C_GameData.m_BearIdea -= (int)C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.priceIdea;
                    C_SkillsPanelControl.instance.f_OpenTimePowerDalayShop(
                        C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.m_IsBuy);
                    C_SkillsPanelControl.instance.ButtonPowerUpTDalay.m_data.priceIdea *= 10;
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                   
                }

                break;
            
            
            
            case 6:
                if (C_GameData.m_BearIdea >= C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.priceIdea && C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_lvlPUp <
                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_maxLvl)
                {
                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_IsActive = true;
                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_lvlPUp++;
                    m_BearAutoGrade.text = C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_lvlPUp.ToString();
                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_IsBuy = true;
                    C_SkillsPanelControl.instance.f_OpenBearAutoCreateGrade(true);
                    C_GameData.m_BearIdea -= (long)C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.priceIdea;
                    C_SkillsPanelControl.instance.f_SetNewGradeAutoCreate(
                        C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.m_lvlPUp);
                    C_SkillsPanelControl.instance.ButtonCreateGrade.m_data.priceIdea *= 10;
                    C_SkillsPanelControl.instance.CheckMaxLvlAll();
                }
                else
                {
                    
                }

                break;
            
        }

        f_SetSkilPrice();
    }
    #endregion
}

/*
 * Tracks which cube collections the player has completed and reports each completion to analytics.
 * Start reads the saved completion flags, then builds the lists: a free pack of non-purchasable
 * base cubes and two premium packs taken from product packs, each grown with everything their
 * items craft, plus three lists of results crafted across two packs. Whenever PlayerProgress
 * raises OnInit, each unflagged list is checked against the player's objects; a newly complete one
 * is flagged in PlayerPrefs and sends a Combination event, and a final event follows when all six
 * flags copied at startup are set.
 */
using DRARITEC.Cubes.Config;
using DRARITEC.Generic.Extensions;
using System.Collections.Generic;
using System.Linq;
using Cubes.Craft;
using DRARITEC.Cubes.Purchases;
using DRARITEC.UI.Panel;
using DRARITEC.Save;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Statistics
{
    public class StatisticCubeInfo : SceneObject
    {
        [Header("Completed parts (triggers)")]
        [SerializeField] private int pack1ComboComplete = 0;       
        [SerializeField] private int pack2ComboComplete = 0;      
        [SerializeField] private int pack3ComboComplete = 0;
        [SerializeField] private int firstIceComplete = 0;
        [SerializeField] private int firstSandComplete = 0;
        [SerializeField] private int sandIceComplete = 0;
        [SerializeField] private int allComplete = 0;

        [Header("Names of triggers")]
        private const string pack1ComboCompleteName = "pack1ComboComplete";
        private const string pack2ComboCompleteName = "pack2ComboComplete";
        private const string pack3ComboCompleteName = "pack3ComboComplete";
        private const string firstIceCompleteName = "firstIceComplete";
        private const string firstSandCompleteName = "firstSandComplete";
        private const string sandIceCompleteName = "sandIceComplete";
        private const string allCompleteName = "allComplete";

        /// <summary>
        /// Copy of the six pack flags taken in InitCubeStats before any check runs;
        /// CheckAllComplete reads it, and OnEnable uses its being non-null to tell that Start has
        /// run.
        /// </summary>
        private int[] checkAllTriggers;

        public List<string> Pack1Combo;
        public List<string> Pack2Combo;
        public List<string> Pack3Combo;

        public List<string> firstIce;
        public List<string> firstSand;
        public List<string> sandIce;

        /// <summary>
        /// Collects items PacksComplete found missing; it is appended to on each check and never
        /// cleared here.
        /// </summary>
        public List<string> DebugPack;

        public List<DragElementData> AllCubesList;
       

        [Dependency]
        public CategoryDataContainer CategoryDataContainer
        {
            get; set;
        }

        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }

        [Dependency]
        public RecipiesContainer RecipiesContainer { get; set; }

        [Dependency]
        public ConfigProducts ConfigProducts { get; set; }

        [Dependency]
        public PlayerProgress PlayerProgress { get; set; }

        void Start()
        {
            // Flags must be loaded before InitCubeStats copies them into checkAllTriggers.
            LoadTriggers();
            InitCubeStats();

            // Subscribing after the lists are built means a check never sees unfilled packs.
            PlayerProgress.OnInit += CheckPacksComplete;
        }

        /// <summary>
        /// Subscribes again when enabled after a disable; the first subscription waits for Start.
        /// </summary>
        private void OnEnable()
        {
            if (checkAllTriggers != null)
                PlayerProgress.OnInit += CheckPacksComplete;
        }

        private void OnDisable()
        {
            PlayerProgress.OnInit -= CheckPacksComplete;
        }

        void LoadTriggers()
        {
            // GetInt returns 0 for a key never saved, so a fresh install starts with every pack
            // unflagged; 1 means already reported.
            pack1ComboComplete = PlayerPrefs.GetInt(pack1ComboCompleteName);
            pack2ComboComplete = PlayerPrefs.GetInt(pack2ComboCompleteName);
            pack3ComboComplete = PlayerPrefs.GetInt(pack3ComboCompleteName);
            firstIceComplete = PlayerPrefs.GetInt(firstIceCompleteName);
            firstSandComplete = PlayerPrefs.GetInt(firstSandCompleteName);
            sandIceComplete = PlayerPrefs.GetInt(sandIceCompleteName);
            allComplete = PlayerPrefs.GetInt(allCompleteName);
        }

        void InitCubeStats()
        {
            AllCubesList = new List<DragElementData>();
            checkAllTriggers = new int[] { pack1ComboComplete, pack2ComboComplete, pack3ComboComplete, firstIceComplete, firstSandComplete, sandIceComplete };

            AllCubesList = GlobalConfig.GetDragElementDatasByType(ElementTypes.Cubes);

            // Premium packs must be read from the products before FillCubesPack2 and
            // FillCubesPack3 extend them, and all three packs must be filled before the cross-pack
            // lists are built from them.
            GetPremiumPacks();

            FillCubesPack1();
            FillCubesPack2();
            FillCubesPack3();
            firstIce = FillComboPack(Pack1Combo, Pack2Combo);
            firstSand = FillComboPack(Pack1Combo, Pack3Combo);
            sandIce = FillComboPack(Pack3Combo, Pack2Combo);
        }

        void FillCubesPack1()
        {
            Pack1Combo = new List<string>();

            foreach (var item in AllCubesList)
            {
                // Only cubes that cannot be purchased join the free pack.
                PurchaseItemStates itemPurchaseState = PurchaseInfoProvider.Instance.GetPurchaseItemState(item.PrefabName);

                if (itemPurchaseState == PurchaseItemStates.NonPurchasable)
                {
                    Pack1Combo.Add(item.PrefabName);
                }
            }

            // Iterates over a copy because removing from the list being enumerated would throw;
            // cubes that are a recipe's result are dropped, leaving base ingredients before
            // FillPack regrows the craftable ones.
            foreach (var item in Pack1Combo.ToArray())
            {
                if (RecipiesContainer.GetRecipeByResult(item) != null)
                {
                    Pack1Combo.Remove(item);
                }
            }

            FillPack(Pack1Combo);
        }

        void GetPremiumPacks()
        {
            // The first ConfigProductObjectsPack feeds Pack2Combo and the second Pack3Combo, so
            // the products need at least two such packs or indexing throws; items are appended to
            // whatever the lists already hold.
            var packsList = ConfigProducts.Products.OfType<ConfigProductObjectsPack>().ToList();
          
            foreach (var item in packsList[0].ObjectIds)
            {
              Pack2Combo.Add(item);
            }

            foreach (var item in packsList[1].ObjectIds)
            {
              Pack3Combo.Add(item);
            }
        }

        void FillCubesPack2()
        {
            FillPack(Pack2Combo);
        }

        void FillCubesPack3()
        {
            FillPack(Pack3Combo);
        }

        void FillPack(List<string> pack)
        {
            // pack.Count is reread on every pass and pairs include each item with itself, so
            // results added inside the loop are paired too, growing the pack to all it can craft:
            // [A,B] with A+B=C adds C, then C+A=D adds D, until no pair gives anything new.
            for (int i = 0; i < pack.Count; i++)
            {
                for (int j = 0; j < pack.Count; j++)
                {
                    RecipeTemplate recipe = RecipiesContainer.GetRecipeByIngredients(pack[i], pack[j]);

                    if (recipe != null)
                    {
                        if (pack.Contains(recipe.Result))
                        {
                            continue;
                        }
                        else
                            pack.Add(recipe.Result);
                    }
                }
            }
        }

        List<string> FillComboPack(List<string> pack1, List<string> pack2)
        {
            List<string> resultPack = new List<string>();

            for (int i = 0; i < pack1.Count; i++)
            {
                for (int j = 0; j < pack2.Count; j++)
                {
                    // Only pairs with the first list's item first are looked up; each result is
                    // kept once and neither input list changes.
                    RecipeTemplate recipe = RecipiesContainer.GetRecipeByIngredients(pack1[i], pack2[j]);

                    if (recipe != null)
                    {
                        if (resultPack.Contains(recipe.Result))
                        {
                            continue;
                        }
                        else
                            resultPack.Add(recipe.Result);
                    }
                }
            }

            return resultPack;
        }

        private bool PacksComplete(List<string> pack)
        {
            int objectCount = 0;

            Debug.Log("Количество в паке " + pack.Count);

            foreach (var item in pack)
            {
                PurchaseItemStates itemPurchaseState = PurchaseInfoProvider.Instance.GetPurchaseItemState(item);

                // An item counts when the player has it or when it cannot be purchased; any other
                // item goes to DebugPack.
                if (PlayerProgress.IsObjectAvailable(item))
                {
                    objectCount++;
                }
                else if (itemPurchaseState == PurchaseItemStates.NonPurchasable)
                {
                    objectCount++;
                }
                else
                    DebugPack.Add(item);
            }

            // An empty pack gives 0 == 0 and counts as complete.
            if (objectCount == pack.Count)
            {
                Debug.Log(pack + "Pack collected and completed");
                return true;
            }

            Debug.Log("Собрано в паке " + objectCount);
            return false;
        }

        private void CheckPack(int trigger, string triggerName, List<string> pack, StatisticsEventType EventType, StatisticsEventkey key, StatisticsEventData statData)
        {
            // Skips packs whose flag, as loaded at Start, is already 1.
            if (trigger != 1)
            {
                if (PacksComplete(pack))
                {
                    PlayerPrefs.SetInt(triggerName, 1);
                    PlayerPrefs.Save();
                    // With the arguments used here this sends a Combination event carrying {"All":
                    // data}, e.g. {"All": "ice"} for the second pack.
                    StatisticsSender.SendEvent(EventType.ToString(), key.ToString(), statData.ToString());
                }
            }
        }

        private void CheckAllComplete()
        {
            if (allComplete != 1)
            {
                // Any zero among the copied flags stops the check, so the final event needs every
                // pack flag to have been saved before this session's InitCubeStats ran.
                foreach (var tri in checkAllTriggers)
                {
                    if (tri == 0)
                    {
                        Debug.Log("не все сеты собраны");
                        return;
                    }
                }
                
                PlayerPrefs.SetInt(allCompleteName, 1);
                PlayerPrefs.Save();
                StatisticsSender.SendEvent(StatisticsEventType.Combination.ToString(), StatisticsEventkey.All.ToString(), StatisticsEventData.cubesComplete.ToString());
                Debug.Log("все сеты собраны");
            }
        }

        private void CheckPacksComplete()
        {
            Debug.Log("проверяю законченные паки");

            CheckPack(pack1ComboComplete, pack1ComboCompleteName, Pack1Combo, StatisticsEventType.Combination, StatisticsEventkey.All, StatisticsEventData.first);
            CheckPack(pack2ComboComplete, pack2ComboCompleteName, Pack2Combo, StatisticsEventType.Combination, StatisticsEventkey.All, StatisticsEventData.ice);
            CheckPack(pack3ComboComplete, pack3ComboCompleteName, Pack3Combo, StatisticsEventType.Combination, StatisticsEventkey.All, StatisticsEventData.sand);

            CheckPack(firstIceComplete, firstIceCompleteName, firstIce, StatisticsEventType.Combination, StatisticsEventkey.All, StatisticsEventData.first_ice);
            CheckPack(firstSandComplete, firstSandCompleteName, firstSand, StatisticsEventType.Combination, StatisticsEventkey.All, StatisticsEventData.first_sand);
            CheckPack(sandIceComplete, sandIceCompleteName, sandIce, StatisticsEventType.Combination, StatisticsEventkey.All, StatisticsEventData.sand_ice); 
            
            CheckAllComplete();
        }
    }
}

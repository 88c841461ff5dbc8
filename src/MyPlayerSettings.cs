/*
 * Keeps one settings object alive across scenes, holding player stats, gun data and revive
 * checkpoint data; Awake loads stats and gun unlocks from PlayerPrefs. GunsList is sorted by id,
 * and the unlocked subset is built in that order, which GetNextGun relies on when cycling.
 * setPlayerSettings must run before any gun switch, because it caches the player Animator and the
 * hand transforms that instantiateGun and the animator calls use. Each gun change destroys the
 * held instance, spawns the new prefab under a hand, copies that gun's stats into the current-gun
 * fields and then syncs the spotlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using CnControls;

public class MyPlayerSettings : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; other scripts reach the settings through this static field.
    /// </summary>
    [HideInInspector] public static MyPlayerSettings instance = null;

    public AudioMixer audioMixer;

    public bool deletePlaerPrefsOnStart;
    public int playerHealth;
    [Header("________________________________________________________")] public int playerHealthPoints = 5;
    public int playerArmor;
    public int playerArmorPoints = 5;
    public int playerRevives;


    [Header("________________________________________________________")] public List<Guns> GunsList;

    [HideInInspector] public int CurrentLevel;
    [HideInInspector] public int CurrentLevelSalary;

    [HideInInspector] public List<Guns> UnlockedGunList;
    [HideInInspector] public GameObject currentGunPrefab;
    [HideInInspector] public int currentGunDamage;
    [HideInInspector] public float FireRate;
    [HideInInspector] public bool isCanMoveDeadEnemy;
    [HideInInspector] public float currentGunBulletSpeed;
    [HideInInspector] public float currentGunBulletLiveTime;

    [HideInInspector] public bool haveFreeGuns;
    [HideInInspector] public bool screenCaptured;
    /// <summary>
    /// Created empty in Awake and cleared in player.Death.
    /// </summary>
    [HideInInspector] public List<int> tryFreeItems;

    public int currentGunId;

    public bool SpotlightActive;
    public bool SpotlightUnlocked;
    /// <summary>
    /// Checkpoint values written by LiftRevives. player.Start reads rivivePoint and
    /// changeDirectionOnRevive only when SetRivive is true.
    /// </summary>
    [HideInInspector] public Vector3 rivivePoint;
    [HideInInspector] public Vector3 riviveCameraPosition;

    /// <summary>
    /// Cleared in every Awake; player.Start takes the revive branch only while this is true.
    /// </summary>
    [HideInInspector] public bool SetRivive;
    [HideInInspector] public int reviveFlur;
    [HideInInspector] public bool changeDirectionOnRevive;
    /// <summary>
    /// Recreated empty in every Awake. LiftRevives only overwrites entries that have a matching id.
    /// </summary>
    [HideInInspector] public List<LiftPositions> liftsPositions;
    [HideInInspector] public float CameraOffsetX;
    [HideInInspector] public float CameraOffsetY;
    [HideInInspector] public float CameraOffsetZ;

    public int CurrentKilledMonsterCoins;
    public int monstersKillsCoins;
    public int monstersKillsCount;

    public bool AdsDisabled;

    private Animator playerAnimator;
    private GameObject upPanel;
    private Transform leftHand;
    private Transform rightHand;

    private void Awake()
    {
        SetRivive = false;

        liftsPositions=new List<LiftPositions>();

        // Wipes every stored key before any setting below is read, so all values fall back to
        // their Inspector defaults and are then stored again.
        if (deletePlaerPrefsOnStart)
        {
            PlayerPrefs.DeleteAll();
        }
        //check if instance already exists
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of MyPlayerSettings.
            Destroy(gameObject);
        }

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);

        tryFreeItems=new List<int>();

        // Each setSettings call stores the Inspector value when its key is missing and returns the
        // stored value otherwise. Once a key exists, later Inspector edits to that field have no
        // effect.
        playerHealthPoints = setSettings("playerHealfPoints", playerHealthPoints);
        playerHealth = setSettings("11", playerHealth);

        playerArmorPoints = setSettings("playerArmorPoints", playerArmorPoints);
        playerRevives = setSettings("13", playerRevives);
        playerArmor = setSettings("12", playerArmor);

        currentGunId = setSettings("currentGunId", currentGunId);

        // The bool is stored as 0 or 1 through BoolToInt and read back through IntToBool.
        SpotlightUnlocked = IntToBool(setSettings("SpotlightUnlocked", BoolToInt(SpotlightUnlocked)));

        // Sorting must happen before setUnlockedGunGunList so UnlockedGunList comes out in
        // ascending id order. Example: Inspector ids 3, 1, 2 become 1, 2, 3.
        GunsList = GunsList.OrderBy(go => go.id).ToList();
        setUnlockedGunGunList();

        // A true set in the Inspector is kept. Otherwise the stored "ADSdisabled" flag decides,
        // and only a value of 1 disables ads.
        if (!AdsDisabled)
        {
            if (PlayerPrefs.GetInt("ADSdisabled") == 1)
            {
                AdsDisabled = true;
            }
            else
            {
                AdsDisabled = false;
            }
        }
    }

    private void Start()
    {
        setSoundVolume();
    }

    public int BoolToInt(bool value)
    {
        return value ? 1 : 0;
    }

    public bool IntToBool(int value)
    {
        // Any non-zero value reads as true.
        return value == 0 ? false : true;
    }

    /// <summary>
    /// Rebuilds the list from stored unlock flags only (key is the gun id, value 1), so a trial gun
    /// added by TryFreeGunGun drops out.
    /// </summary>
    public void updateUnlockedGunList()
    {
        UnlockedGunList.Clear();

        foreach (var gun in GunsList)
            if (PlayerPrefs.GetInt(gun.id.ToString()) == 1)
                UnlockedGunList.Add(gun);
    }

    void setSoundVolume()
    {
        print("setSoundVolume()");
        // Stored volumes are linear values turned into decibels by 20 times log10. For example,
        // 0.5 gives about -6 dB, and the 0.9 default gives about -0.9 dB.
        if (PlayerPrefs.HasKey("sfxVolume"))
        {
            audioMixer.SetFloat("sfxVolume", Mathf.Log10(PlayerPrefs.GetFloat("sfxVolume")) * 20);
        }
        else
        {
            audioMixer.SetFloat("sfxVolume", Mathf.Log10(0.9f) * 20);
        }

        if (PlayerPrefs.HasKey("musicVolume"))
        {
            audioMixer.SetFloat("musicVolume", Mathf.Log10(PlayerPrefs.GetFloat("musicVolume")) * 20);
        }
        else
        {
            audioMixer.SetFloat("musicVolume", Mathf.Log10(0.9f) * 20);
        }
    }

    /// <summary>
    /// Health rises by one with no cap, while the points value stops at 6: 5 becomes 6, and 6 stays
    /// 6.
    /// </summary>
    public void TryFreeHealth()
    {
        playerHealth++;
        if (playerHealthPoints < 6)
            playerHealthPoints++;
    }

    public void TryFreeArmor()
    {
        playerArmor++;
        if (playerArmorPoints < 6)
            playerArmorPoints++;
    }
    /// <summary>
    /// Writes straight to stored key "13" and saves. playerRevives is read from that key only in
    /// Awake, so the field itself does not change here.
    /// </summary>
    public void TryFreeRevive()
    {
        PlayerPrefs.SetInt("13", PlayerPrefs.GetInt("13") + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same as updateUnlockedGunList, but also keeps the gun whose id equals
    /// ShopManager.TryFreeItemId. That gun's flag is not stored, so the trial lasts only until the
    /// list is rebuilt from PlayerPrefs.
    /// </summary>
    public void TryFreeGunGun()
    {
        UnlockedGunList.Clear();

        foreach (var gun in GunsList)
            if (PlayerPrefs.GetInt(gun.id.ToString()) == 1 || gun.id.Equals(ShopManager.TryFreeItemId))
                UnlockedGunList.Add(gun);
    }

    /// <summary>
    /// Tab 0 grants a trial gun, and tab 1 acts only on item id 13. Any other tab or id does
    /// nothing.
    /// </summary>
    public void UnlockFreeItem()
    {
        if (ShopManager.TryFreeItemTab==0)
        {
            
            TryFreeGunGun();
            haveFreeGuns = true;

        }
        else if (ShopManager.TryFreeItemTab == 1)
        {
            if (ShopManager.TryFreeItemId == 13)//Reviive
                TryFreeRevive();
        }
    }

    /// <summary>
    /// A gun counts as unlocked if its stored flag is 1 or isUnlocked is ticked; its flag is then
    /// stored as 1 so later rebuilds keep it. The list is appended to without being cleared, so a
    /// second call would add duplicates; Awake calls it once.
    /// </summary>
    public void setUnlockedGunGunList()
    {
        //вначале проверить, может ли пользователь юзать оружие

        foreach (var gun in GunsList)
            if (PlayerPrefs.GetInt(gun.id.ToString()) == 1 || gun.isUnlocked)
            {
                UnlockedGunList.Add(gun);
                PlayerPrefs.SetInt(gun.id.ToString(), 1);
            }
            else
            {
                PlayerPrefs.SetInt(gun.Name, 0);
            }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the stored int if the key exists; otherwise stores and saves the given default and
    /// returns it unchanged.
    /// </summary>
    int setSettings(string key, int value)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }
        else
        {
            value = PlayerPrefs.GetInt(key);
        }

        return value;
    }

    /// <summary>
    /// Caches the player Animator and both hand transforms that the gun methods below depend on,
    /// and resets the shared hip direction to 1.
    /// </summary>
    public void setPlayerSettings()
    {
        playerAnimator = GameObject.Find("player").GetComponent<Animator>();
        leftHand = GameObject.Find("LeftHandGunTransform").GetComponent<Transform>();
        rightHand = GameObject.Find("RightHandGunTransform").GetComponent<Transform>();

        SimpleJoystick.hipDirection = 1;
    }

    /// <summary>
    /// Spawns the gun whose id equals currentGunId. If no unlocked gun has that id, nothing
    /// changes. Unlike selectThisGun, it does not destroy a held gun first.
    /// </summary>
    public void setCurrentGunSettings()
    {
        foreach (Guns gun in UnlockedGunList)
            if (gun.id == currentGunId)
            {
                player.isHeavyGun = gun.isHeavy;
                instantiateGun(gun.isRightHand, gun.GunPrefab);
                playerAnimator.GetComponent<Animator>().SetBool("isHeavyGun", player.isHeavyGun);
                playerAnimator.GetComponent<Animator>().SetTrigger("ChangeGun");
                currentGunDamage = gun.damage;
                FireRate = gun.fireRate;
                currentGunBulletSpeed = gun.bulletSpeed;
                currentGunBulletLiveTime = gun.BulletLiveTime;
                // Recoil becomes the weight of animator layer 2, so it works as a 0 to 1 blend.
                playerAnimator.SetLayerWeight(2, gun.recoil);
                isCanMoveDeadEnemy = gun.isCanMoveDeadEnemy;

                break;
            }
    }

    /// <summary>
    /// These keys are not written anywhere in this class, and a missing key reads as 0.
    /// </summary>
    public void restart()
    {
        playerHealth = PlayerPrefs.GetInt("Health");
        playerArmor = PlayerPrefs.GetInt("Armor");
        currentGunId = PlayerPrefs.GetInt("currentGunId");
        SpotlightActive = IntToBool(PlayerPrefs.GetInt("SpotlightActive"));
    }

    //Select this gun from ui Scroll panel
    public void selectThisGun(int id)
    {
        //Destroy current gun in hand
        Destroy(currentGunPrefab);

        // Only unlocked guns are searched. An id that is not unlocked leaves no gun in hand, but
        // the animator calls below still run.
        foreach (Guns gun in UnlockedGunList)
            if (id == gun.id)
            {
                currentGunId = gun.id;
                player.isHeavyGun = gun.isHeavy;
                // instantiateGun overwrites this straight away with the spawned instance, which is
                // what later Destroy and setSpotLight calls act on.
                currentGunPrefab = gun.GunPrefab;
                instantiateGun(gun.isRightHand, gun.GunPrefab);
                currentGunDamage = gun.damage;
                FireRate = gun.fireRate;
                currentGunBulletSpeed = gun.bulletSpeed;
                playerAnimator.SetLayerWeight(2, gun.recoil);
                isCanMoveDeadEnemy = gun.isCanMoveDeadEnemy;

                currentGunBulletLiveTime = gun.BulletLiveTime;
                break;
            }

        playerAnimator.SetBool("isHeavyGun", player.isHeavyGun);
        playerAnimator.SetTrigger("ChangeGun");

        setSpotLight();
    }

    //ChangeGun btn in Ui
    public int GetNextGun()
    {
        Destroy(currentGunPrefab);

        // Takes the first gun with a larger id than the current one; if there is none, reaching
        // the last entry wraps to the first. Example: unlocked ids 1, 3, 7 with current 3 gives 7,
        // and current 7 gives 1.
        foreach (Guns gun in UnlockedGunList)
            if (currentGunId < gun.id)
            {
                currentGunId = gun.id;
                player.isHeavyGun = gun.isHeavy;
                currentGunPrefab = gun.GunPrefab;
                instantiateGun(gun.isRightHand, gun.GunPrefab);
                currentGunDamage = gun.damage;
                FireRate = gun.fireRate;
                currentGunBulletSpeed = gun.bulletSpeed;
                playerAnimator.SetLayerWeight(2, gun.recoil);
                isCanMoveDeadEnemy = gun.isCanMoveDeadEnemy;

                currentGunBulletLiveTime = gun.BulletLiveTime;
                break;
            }
            else if (UnlockedGunList.IndexOf(gun) == UnlockedGunList.Count - 1)
            {
                currentGunId = UnlockedGunList[0].id;
                currentGunPrefab = UnlockedGunList[0].GunPrefab;
                instantiateGun(UnlockedGunList[0].isRightHand, UnlockedGunList[0].GunPrefab);
                player.isHeavyGun = UnlockedGunList[0].isHeavy;
                currentGunDamage = UnlockedGunList[0].damage;
                FireRate = UnlockedGunList[0].fireRate;
                currentGunBulletSpeed = UnlockedGunList[0].bulletSpeed;
                playerAnimator.SetLayerWeight(2, UnlockedGunList[0].recoil);
                isCanMoveDeadEnemy = UnlockedGunList[0].isCanMoveDeadEnemy;

                currentGunBulletLiveTime = UnlockedGunList[0].BulletLiveTime;
            }

        playerAnimator.SetBool("isHeavyGun", player.isHeavyGun);
        playerAnimator.SetTrigger("ChangeGun");

        setSpotLight();

        return currentGunId;
    }

    public void setSpotLight()
    {
        // GetComponentInChildren<Transform> returns the gun root's own Transform, and Find
        // searches only its direct children, so "GunSpotlight" must sit directly under the gun
        // root.
        var Spotlight = currentGunPrefab.GetComponentInChildren<Transform>().Find("GunSpotlight");
        Spotlight.gameObject.SetActive(SpotlightActive);
    }

    /// <summary>
    /// Passing false for worldPositionStays keeps the prefab's local position and rotation relative
    /// to the chosen hand.
    /// </summary>
    void instantiateGun(bool isRightHand, UnityEngine.Object GunPrefab)
    {
        currentGunPrefab = Instantiate(GunPrefab) as GameObject;

        if (isRightHand)
        {
            currentGunPrefab.transform.SetParent(rightHand, false);
        }
        else
        {
            currentGunPrefab.transform.SetParent(leftHand, false);
        }
    }

    public void deletePlayerSettingsPrefab()
    {
        // Once destroyed, Unity's null check treats instance as null, so playerSettingsLoader
        // spawns a fresh copy on its next Awake.
        Destroy(gameObject);
    }

    public void RateUrl()
    {
        // Stores "rate" as 1 before opening the store link.
        PlayerPrefs.SetInt("rate", 1);
        Application.OpenURL("market://details?id=com.solnonex.metalranger");
    }

    /// <summary>
    /// One gun entry edited in the Inspector. Its id is both the sort key used for cycling and the
    /// PlayerPrefs key for its unlock flag.
    /// </summary>
    [Serializable]
    public class Guns
    {
        public string Name;

        public int id;
        public int damage;
        public float fireRate;
        public float bulletSpeed;
        public float BulletLiveTime;
        public float recoil;
        public bool isEnemyExplode;
        public bool isCanMoveDeadEnemy;
        public GameObject GunPrefab;
        public bool isUnlocked;
        public bool isTryFree;
        public bool isHeavy;
        public bool isRightHand;
    }

    
}

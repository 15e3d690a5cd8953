/// <summary>
/// Sound kinds; Scene builds one SoundSelfer prefab for each of the eight values.
/// </summary>
public enum SoundType { ClickAttack, ArrowHit, MonsterDeath, PotionUsage, ButtonsClick, BookUsage, EquipmentUsage, ShopBuying }

using System.Collections.Generic;

namespace Talvoria
{
    /// <summary>
    /// The local player's HP, MP and stamina. The maxima are the race's base values plus the bonuses of
    /// the equipment in each slot; status effects (poison, fatigue, mana break) are kept here and the
    /// rings' properties are read by PlayerController.
    /// </summary>
    public class PlayerStats
    {
        public int currentHP;
        public int currentMP;
        public int currentStamina;

        public ItemProperty ring1 = ItemProperty.None;
        public ItemProperty ring2 = ItemProperty.None;

        int baseHP;
        int baseMP;
        int baseStamina;

        // Bonuses indexed by EquipSlot.
        readonly int[] extraHP = new int[SlotCount];
        readonly int[] extraMP = new int[SlotCount];
        readonly int[] extraStamina = new int[SlotCount];
        readonly int[] extraDamage = new int[SlotCount];
        readonly int[] extraMDamage = new int[SlotCount];
        readonly int[] extraDefense = new int[SlotCount];

        readonly List<UnitStatus> statuses = new List<UnitStatus>();

        const int SlotCount = (int)EquipSlot.Ring2 + 1;

        /// <summary>
        /// Takes the base values of the race and fills HP, MP and stamina to the maxima.
        /// </summary>
        public void StatsFromBase(CharacterRaceAsset race)
        {
            baseHP = race.baseHP;
            baseMP = race.baseMP;
            baseStamina = race.baseStamina;
            currentHP = MaxHP;
            currentMP = MaxMP;
            currentStamina = MaxStamina;
        }

        public int MaxHP { get { return baseHP + Sum(extraHP); } }
        public int MaxMP { get { return baseMP + Sum(extraMP); } }
        public int MaxStamina { get { return baseStamina + Sum(extraStamina); } }
        public int ExtraDefenseValue { get { return Sum(extraDefense); } }

        public bool Alive { get { return currentHP > 0; } }

        /// <summary>
        /// Poison stops HP regeneration, mana break MP regeneration.
        /// </summary>
        public bool CanRegenHP { get { return !HasStatus(UnitStatus.Poison); } }
        public bool CanRegenMP { get { return !HasStatus(UnitStatus.ManaBreak); } }

        #region Equipment bonuses
        public void ExtraHP(EquipSlot slot, int value)
        {
            extraHP[(int)slot] = value;
            Clamp();
        }

        public void ExtraMP(EquipSlot slot, int value)
        {
            extraMP[(int)slot] = value;
            Clamp();
        }

        public void ExtraStamina(EquipSlot slot, int value)
        {
            extraStamina[(int)slot] = value;
            Clamp();
        }

        public void ExtraDamage(EquipSlot slot, int value)
        {
            extraDamage[(int)slot] = value;
        }

        public void ExtraMDamage(EquipSlot slot, int value)
        {
            extraMDamage[(int)slot] = value;
        }

        public void ExtraDefense(EquipSlot slot, int value)
        {
            extraDefense[(int)slot] = value;
        }
        #endregion

        /// <summary>
        /// Removes the damage from HP (not below 0); returns whether the player is still alive.
        /// </summary>
        public bool TakeDamage(int damage)
        {
            currentHP -= damage;
            if (currentHP < 0) currentHP = 0;
            return Alive;
        }

        /// <summary>
        /// The Add methods fill up to the maximum and return false when it was already reached.
        /// </summary>
        public bool AddHP(int hp)
        {
            return Add(ref currentHP, hp, MaxHP);
        }

        public bool AddMP(int mp)
        {
            return Add(ref currentMP, mp, MaxMP);
        }

        public bool AddStamina(int sta = 1)
        {
            return Add(ref currentStamina, sta, MaxStamina);
        }

        /// <summary>
        /// Spends the MP if there is enough; returns false and spends nothing otherwise.
        /// </summary>
        public bool UseMp(int mp)
        {
            if (currentMP < mp) return false;
            currentMP -= mp;
            return true;
        }

        #region Status
        /// <summary>
        /// Returns false when the player already has the status.
        /// </summary>
        public bool AddStatus(UnitStatus status)
        {
            if (statuses.Contains(status)) return false;
            statuses.Add(status);
            return true;
        }

        public void RemoveStatus(UnitStatus status)
        {
            statuses.Remove(status);
        }

        public bool HasStatus(UnitStatus status)
        {
            return statuses.Contains(status);
        }

        public void ClearStatus()
        {
            statuses.Clear();
        }
        #endregion

        static bool Add(ref int current, int amount, int max)
        {
            if (current >= max) return false;
            current += amount;
            if (current > max) current = max;
            return true;
        }

        // Keeps the current values within maxima that went down (equipment taken off).
        void Clamp()
        {
            if (currentHP > MaxHP) currentHP = MaxHP;
            if (currentMP > MaxMP) currentMP = MaxMP;
            if (currentStamina > MaxStamina) currentStamina = MaxStamina;
        }

        static int Sum(int[] values)
        {
            int sum = 0;
            for (int i = 0; i < values.Length; i++) sum += values[i];
            return sum;
        }
    }
}

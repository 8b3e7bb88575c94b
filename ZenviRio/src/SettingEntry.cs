/*
 * Holds one setting as a mutable record: a key, an optional category, a text value, an optional
 * date and an optional numeric id. Identity is the key alone, which the stores rely on when they
 * replace or remove entries. ToString shows whichever value is set.
 */
using System;

namespace ZenviRio
{
    public class SettingEntry
    {
        private string key;
        private string category;
        private string value;

        private int? id;
        private DateTime? dateValue;

        public SettingEntry()
        {

        }


        public SettingEntry(string key, string category, string value, DateTime? dateValue)
        {
            this.key = key;
            this.category = category;
            this.value = value;
            this.dateValue = dateValue;
        }

        public SettingEntry(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        public int? Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public DateTime? DateValue
        {
            get { return dateValue; }
            set { dateValue = value; }
        }

        public override string ToString()
        {
            // Value wins over DateValue; a date on its own is formatted with the current culture.
            if(Value == null && !DateValue.HasValue)
            {
                return "";
            }
            else if(Value == null)
            {
                return DateValue.ToString();
            }
            else
            {
                return Value;
            }
        }

        public override bool Equals(object obj)
        {
            if(obj == null) { return false; }

            try
            {
                SettingEntry se = (SettingEntry)obj;

                // Only when both keys are null does Id decide. If just this key is null, the call
                // below throws and the catch returns false, as it also does when obj is not a
                // SettingEntry.
                if(key == null && se.key == null)
                {
                    return id == se.id;
                }

                // Category, Value and DateValue are ignored, so entries with the same key in
                // different categories are equal.
                return key.Equals(se.key);
            }
            catch(Exception)
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Agrees with Equals for non-null keys; every entry with a null key hashes to zero
            // whatever its Id.
            if(key == null) { return 0; }
            return key.GetHashCode();
        }
    }
}

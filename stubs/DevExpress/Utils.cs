// Stand-in for DevExpress (not served by any registry): collections and appearance settings shared by the controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// A list with AddRange that can notify its owner of each added item.
    /// </summary>
    public class DXCollection<T> : Collection<T>
    {
        private readonly Action<T> m_added;

        public DXCollection()
        {
        }

        internal DXCollection(Action<T> added)
        {
            m_added = added;
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            m_added?.Invoke(item);
        }
    }

    /// <summary>
    /// Appearance of a control; a font set here is applied to the control.
    /// </summary>
    public class AppearanceObject
    {
        private readonly Control m_owner;
        private Font m_font;

        internal AppearanceObject(Control owner)
        {
            m_owner = owner;
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public Font Font
        {
            get => m_font ?? m_owner.Font;
            set
            {
                m_font = value;
                Options.UseFont = value != null;
                if (value != null)
                {
                    m_owner.Font = value;
                }
            }
        }
    }

    /// <summary>
    /// Which appearance settings are in use.
    /// </summary>
    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }
}

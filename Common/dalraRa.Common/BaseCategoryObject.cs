using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using dalraRa.BAInterfaces;

namespace dalraRa.Common
{
    /// <summary>
    /// A group heading in a category list (e.g. "Customer Data Required" among the trade areas):
    /// components whose ParentGUID equals PGUID are listed under it. Derived classes fill the
    /// fields in their constructor.
    /// </summary>
    [ComVisible(true)]
    public class BaseCategoryObject : IBA9ComponentInfo2
    {
        protected int INDEX;
        protected string CATEGORY = "";
        protected string NAME = "";
        protected string SUBCATEGORY = "";
        protected string PGUID = "";
        protected string BITMAP_ID = "";
        protected string HINT = "";
        protected string CAPTION = "";

        public BaseCategoryObject()
        {
        }

        public virtual string Name
        {
            get { return NAME; }
        }

        public virtual string Caption
        {
            get { return CAPTION; }
        }

        public virtual string Category
        {
            get { return CATEGORY; }
        }

        public virtual string Subcategory
        {
            get { return SUBCATEGORY; }
        }

        public virtual string Hint
        {
            get { return HINT; }
        }

        /// <summary>GUID that the components of this group give as their ParentGUID.</summary>
        public virtual string GUID
        {
            get { return PGUID; }
        }

        public virtual uint Index
        {
            get { return (uint)INDEX; }
        }

        /// <summary>The group's picture (the embedded image BITMAP_ID) as a GDI bitmap handle; 0 for none.</summary>
        public virtual int Bitmap
        {
            get
            {
                if (string.IsNullOrEmpty(BITMAP_ID))
                    return 0;
                Stream stream = GetType().Assembly.GetManifestResourceStream(BITMAP_ID);
                if (stream == null)
                    return 0;
                using (Bitmap bitmap = new Bitmap(stream))
                    return bitmap.GetHbitmap().ToInt32();
            }
        }

        public virtual int LargeBitmap
        {
            get { return Bitmap; }
        }

        public int WizardBitmap
        {
            get { return Bitmap; }
        }

        public override string ToString()
        {
            return Caption;
        }
    }
}

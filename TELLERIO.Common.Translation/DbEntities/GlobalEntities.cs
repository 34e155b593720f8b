/*
 * Entity Framework context that opens the connection named GlobalEntities in configuration,
 * exposes twelve entity sets as DbSets, and wraps two stored procedure imports. Queries go through
 * the DbSets, while the two wrapper methods turn their arguments into ObjectParameters and run the
 * named function import through the underlying ObjectContext. Each instance keeps its own change
 * tracking, so entities loaded through one instance are tracked only by that instance.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    
    public class GlobalEntities : DbContext
    {
        /// <summary>
        /// The "name=" prefix makes the base constructor read the connection string from
        /// application configuration and throw if no entry with that name exists, instead of
        /// treating the text as a database name.
        /// </summary>
        public GlobalEntities()
            : base("name=GlobalEntities")
        {
        }
    
        /// <summary>
        /// Entity Framework calls this only when it builds a model from code; when the model comes
        /// from the named connection string it is not called, so the throw only fires in a setup
        /// without that model.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<BaseLanguages> BaseLanguages { get; set; }
        public virtual DbSet<TextTranslation> TextTranslation { get; set; }
        public virtual DbSet<BaseAccounts> BaseAccounts { get; set; }
        public virtual DbSet<BaseErrors> BaseErrors { get; set; }
        public virtual DbSet<BalanceDetails> BalanceDetails { get; set; }
        public virtual DbSet<Balances> Balances { get; set; }
        public virtual DbSet<Lanes> Lanes { get; set; }
        public virtual DbSet<BaseCashCounters> BaseCashCounters { get; set; }
        public virtual DbSet<PaymentDetails> PaymentDetails { get; set; }
        public virtual DbSet<Payments> Payments { get; set; }
        public virtual DbSet<BaseTeraSubdev> BaseTeraSubdev { get; set; }
        public virtual DbSet<PaymentArticles> PaymentArticles { get; set; }
    
        /// <summary>
        /// Runs the UpdateTextTranslation function import with six parameters and returns the count
        /// of affected rows that ExecuteFunction reports. A null argument still yields a typed
        /// parameter, so the procedure gets a database NULL of type int or string rather than a
        /// missing parameter.
        /// </summary>
        public virtual int UpdateTextTranslation(Nullable<int> bL_ID, Nullable<int> tT_Type, Nullable<int> tT_Form, Nullable<int> tT_Subform, Nullable<int> tT_Line, string tT_Text)
        {
            var bL_IDParameter = bL_ID.HasValue ?
                new ObjectParameter("BL_ID", bL_ID) :
                new ObjectParameter("BL_ID", typeof(int));
    
            var tT_TypeParameter = tT_Type.HasValue ?
                new ObjectParameter("TT_Type", tT_Type) :
                new ObjectParameter("TT_Type", typeof(int));
    
            var tT_FormParameter = tT_Form.HasValue ?
                new ObjectParameter("TT_Form", tT_Form) :
                new ObjectParameter("TT_Form", typeof(int));
    
            var tT_SubformParameter = tT_Subform.HasValue ?
                new ObjectParameter("TT_Subform", tT_Subform) :
                new ObjectParameter("TT_Subform", typeof(int));
    
            var tT_LineParameter = tT_Line.HasValue ?
                new ObjectParameter("TT_Line", tT_Line) :
                new ObjectParameter("TT_Line", typeof(int));
    
            var tT_TextParameter = tT_Text != null ?
                new ObjectParameter("TT_Text", tT_Text) :
                new ObjectParameter("TT_Text", typeof(string));
    
            // Parameter names must match the import's parameter names, and the import name must
            // exist in the model, or ExecuteFunction throws.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("UpdateTextTranslation", bL_IDParameter, tT_TypeParameter, tT_FormParameter, tT_SubformParameter, tT_LineParameter, tT_TextParameter);
        }
    
        /// <summary>
        /// Same pattern as UpdateTextTranslation for the CheckErrorTable import: each value maps to
        /// a parameter of its declared type, for example a null bE_Display becomes a string
        /// parameter with no value. The result is the affected-row count from ExecuteFunction.
        /// </summary>
        public virtual int CheckErrorTable(Nullable<int> bE_ID, Nullable<int> bE_Category, Nullable<int> bE_Action, string bE_Display, string bE_Descr)
        {
            var bE_IDParameter = bE_ID.HasValue ?
                new ObjectParameter("BE_ID", bE_ID) :
                new ObjectParameter("BE_ID", typeof(int));
    
            var bE_CategoryParameter = bE_Category.HasValue ?
                new ObjectParameter("BE_Category", bE_Category) :
                new ObjectParameter("BE_Category", typeof(int));
    
            var bE_ActionParameter = bE_Action.HasValue ?
                new ObjectParameter("BE_Action", bE_Action) :
                new ObjectParameter("BE_Action", typeof(int));
    
            var bE_DisplayParameter = bE_Display != null ?
                new ObjectParameter("BE_Display", bE_Display) :
                new ObjectParameter("BE_Display", typeof(string));
    
            var bE_DescrParameter = bE_Descr != null ?
                new ObjectParameter("BE_Descr", bE_Descr) :
                new ObjectParameter("BE_Descr", typeof(string));
    
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("CheckErrorTable", bE_IDParameter, bE_CategoryParameter, bE_ActionParameter, bE_DisplayParameter, bE_DescrParameter);
        }
    }
}

/*
 * Opens an Entity Framework 6 context with one DbSet per table, using either a named entry from
 * the application config or the connection string held by a LIB.Library.objConnectionType object.
 * The model is not built in code: OnModelCreating throws, so the mapping has to come from model
 * metadata carried by the connection string. Callers create a context, query or change rows
 * through the DbSet properties, and save through the methods inherited from DbContext.
 */
namespace LIB.Database.MySql
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using LIB;
    
    public class mysql_ihoadonEntities : DbContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework look the key up in the application's
        /// configuration file, and it throws if no entry with that name exists instead of treating
        /// the text as a database name.
        /// </summary>
        public mysql_ihoadonEntities()
            : base("name=mysql_ihoadonEntities")
        {
        }
        /// <summary>
        /// Hands ConnectionStringADO straight to DbContext, so the passed object alone decides
        /// which database this context opens.
        /// </summary>
        public mysql_ihoadonEntities(LIB.Library.objConnectionType _oConnectionType)
            : base(_oConnectionType.ConnectionStringADO)
        {
        }
        public mysql_ihoadonEntities(LIB.Library.objConnectionType _oConnectionType, string Type)
            : base(_oConnectionType.ConnectionStringADO)
        {
        }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Entity Framework calls this only when it would build the model by Code First
            // convention; throwing here stops it from inventing a mapping, so a connection string
            // without model metadata fails on first use.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Entity Framework assigns each DbSet property when the context is constructed, so none of
        /// them needs to be set by hand.
        /// </summary>
        public DbSet<mysql_t_telterex_config> mysql_t_telterex_config { get; set; }
        public DbSet<mysql_t_telterex_list> mysql_t_telterex_list { get; set; }
        public DbSet<mysql_t_telterex_listtype> mysql_t_telterex_listtype { get; set; }
        public DbSet<mysql_t_telterex_notify> mysql_t_telterex_notify { get; set; }
        public DbSet<mysql_t_selvitia_service> mysql_t_selvitia_service { get; set; }
        public DbSet<mysql_t_ihd_active> mysql_t_ihd_active { get; set; }
        public DbSet<mysql_t_ihd_attach_file> mysql_t_ihd_attach_file { get; set; }
        public DbSet<mysql_t_ihd_branch> mysql_t_ihd_branch { get; set; }
        public DbSet<mysql_t_ihd_buyer_account> mysql_t_ihd_buyer_account { get; set; }
        public DbSet<mysql_t_ihd_computer> mysql_t_ihd_computer { get; set; }
        public DbSet<mysql_t_ihd_customer> mysql_t_ihd_customer { get; set; }
        public DbSet<mysql_t_ihd_form_release> mysql_t_ihd_form_release { get; set; }
        public DbSet<mysql_t_ihd_form_type> mysql_t_ihd_form_type { get; set; }
        public DbSet<mysql_t_ihd_form_type_email> mysql_t_ihd_form_type_email { get; set; }
        public DbSet<mysql_t_ihd_goods> mysql_t_ihd_goods { get; set; }
        public DbSet<mysql_t_ihd_goods_relate_invoice> mysql_t_ihd_goods_relate_invoice { get; set; }
        public DbSet<mysql_t_ihd_gridview> mysql_t_ihd_gridview { get; set; }
        public DbSet<mysql_t_ihd_gridview_column> mysql_t_ihd_gridview_column { get; set; }
        public DbSet<mysql_t_ihd_group_goods> mysql_t_ihd_group_goods { get; set; }
        public DbSet<mysql_t_ihd_group_service_contract> mysql_t_ihd_group_service_contract { get; set; }
        public DbSet<mysql_t_ihd_invoice> mysql_t_ihd_invoice { get; set; }
        public DbSet<mysql_t_ihd_invoice_file> mysql_t_ihd_invoice_file { get; set; }
        public DbSet<mysql_t_ihd_invoice_number> mysql_t_ihd_invoice_number { get; set; }
        public DbSet<mysql_t_ihd_logs> mysql_t_ihd_logs { get; set; }
        public DbSet<mysql_t_ihd_permission> mysql_t_ihd_permission { get; set; }
        public DbSet<mysql_t_ihd_service_contract> mysql_t_ihd_service_contract { get; set; }
        public DbSet<mysql_t_ihd_syn_invoice> mysql_t_ihd_syn_invoice { get; set; }
        public DbSet<mysql_t_ihd_synchronous_invoice_logs> mysql_t_ihd_synchronous_invoice_logs { get; set; }
        public DbSet<mysql_t_ihd_tax_authorities> mysql_t_ihd_tax_authorities { get; set; }
        public DbSet<mysql_t_ihd_unit> mysql_t_ihd_unit { get; set; }
        public DbSet<mysql_t_ihd_user> mysql_t_ihd_user { get; set; }
        public DbSet<mysql_t_ihd_warehouse> mysql_t_ihd_warehouse { get; set; }
        public DbSet<mysql_t_process> mysql_t_process { get; set; }
        public DbSet<mysql_t_process_suppress> mysql_t_process_suppress { get; set; }
        public DbSet<mysql_t_register_useca> mysql_t_register_useca { get; set; }
        public DbSet<mysql_t_ihd_invoice_buy> mysql_t_ihd_invoice_buy { get; set; }
        public DbSet<mysql_t_ihd_goods_relate_invoice_buy> mysql_t_ihd_goods_relate_invoice_buy { get; set; }
        public DbSet<mysql_t_ihd_attach_file_buy> mysql_t_ihd_attach_file_buy { get; set; }
    }
}

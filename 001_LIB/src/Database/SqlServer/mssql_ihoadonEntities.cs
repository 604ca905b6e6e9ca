/*
 * Entity Framework 6 database context that exposes the SQL Server tables as DbSet properties. It
 * opens either through a named configuration entry or through one of two connection strings
 * carried by an objConnectionType. The model is not built by Code First: OnModelCreating refuses
 * it, so the mapping must come from model metadata supplied with the connection string. Every
 * query or save through a DbSet runs under the connection chosen at construction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using LIB.Library;
namespace LIB.Database.SqlServer
{
    /// <summary>
    /// Each DbSet property name equals its entity class name, except sysdiagrams, whose entity type
    /// is sysdiagram.
    /// </summary>
    public class mssql_ihoadonEntities : DbContext
    {    
        /// <summary>
        /// Resolves the connection by looking up an entry named mssql_ihoadonEntities in the
        /// application configuration file; EF reports an error when the context is first used if no
        /// such entry exists.
        /// </summary>
        public mssql_ihoadonEntities()
            : base("name=mssql_ihoadonEntities")
        {
            
        }
        /// <summary>
        /// Uses the ConnectionStringADO value of the given objConnectionType as the connection
        /// string, so the caller picks the target database at run time.
        /// </summary>
        public mssql_ihoadonEntities(objConnectionType _oConnectionType)
            : base(_oConnectionType.ConnectionStringADO)
        { 
        
        }
        /// <summary>
        /// Takes ConnectionStringADOFile instead of ConnectionStringADO; the second argument
        /// distinguishes this overload from the one above.
        /// </summary>
        public mssql_ihoadonEntities(objConnectionType _oConnectionType, string Type)
            : base(_oConnectionType.ConnectionStringADOFile)
        { 
        
        }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here makes EF reject Code First model building, so the context only works
            // when its connection string carries the entity model metadata; a plain ADO.NET
            // connection string fails on first use.
            throw new UnintentionalCodeFirstException();
        }    
        /// <summary>
        /// Queries on any of these sets go through the connection chosen by the constructor that
        /// built the context.
        /// </summary>
        public DbSet<mssql_t_telterex_config> mssql_t_telterex_config { get; set; }
        public DbSet<mssql_t_telterex_list> mssql_t_telterex_list { get; set; }
        public DbSet<mssql_t_telterex_listtype> mssql_t_telterex_listtype { get; set; }
        public DbSet<mssql_t_telterex_notify> mssql_t_telterex_notify { get; set; }
        public DbSet<mssql_t_selvitia_service> mssql_t_selvitia_service { get; set; }
        public DbSet<mssql_t_ihd_active> mssql_t_ihd_active { get; set; }
        public DbSet<mssql_t_ihd_attach_file> mssql_t_ihd_attach_file { get; set; }
        public DbSet<mssql_t_ihd_branch> mssql_t_ihd_branch { get; set; }
        public DbSet<mssql_t_ihd_buyer_account> mssql_t_ihd_buyer_account { get; set; }
        public DbSet<mssql_t_ihd_computer> mssql_t_ihd_computer { get; set; }
        public DbSet<mssql_t_ihd_customer> mssql_t_ihd_customer { get; set; }
        public DbSet<mssql_t_ihd_form_release> mssql_t_ihd_form_release { get; set; }
        public DbSet<mssql_t_ihd_form_type> mssql_t_ihd_form_type { get; set; }
        public DbSet<mssql_t_ihd_form_type_email> mssql_t_ihd_form_type_email { get; set; }
        public DbSet<mssql_t_ihd_goods> mssql_t_ihd_goods { get; set; }
        public DbSet<mssql_t_ihd_goods_relate_invoice> mssql_t_ihd_goods_relate_invoice { get; set; }
        public DbSet<mssql_t_ihd_gridview> mssql_t_ihd_gridview { get; set; }
        public DbSet<mssql_t_ihd_gridview_column> mssql_t_ihd_gridview_column { get; set; }
        public DbSet<mssql_t_ihd_group_goods> mssql_t_ihd_group_goods { get; set; }
        public DbSet<mssql_t_ihd_group_service_contract> mssql_t_ihd_group_service_contract { get; set; }
        public DbSet<mssql_t_ihd_invoice> mssql_t_ihd_invoice { get; set; }
        public DbSet<mssql_t_ihd_invoice_file> mssql_t_ihd_invoice_file { get; set; }
        public DbSet<mssql_t_ihd_invoice_number> mssql_t_ihd_invoice_number { get; set; }
        public DbSet<mssql_t_ihd_logs> mssql_t_ihd_logs { get; set; }
        public DbSet<mssql_t_ihd_permission> mssql_t_ihd_permission { get; set; }
        public DbSet<mssql_t_ihd_service_contract> mssql_t_ihd_service_contract { get; set; }
        public DbSet<mssql_t_ihd_syn_invoice> mssql_t_ihd_syn_invoice { get; set; }
        public DbSet<mssql_t_ihd_synchronous_invoice_logs> mssql_t_ihd_synchronous_invoice_logs { get; set; }
        public DbSet<mssql_t_ihd_tax_authorities> mssql_t_ihd_tax_authorities { get; set; }
        public DbSet<mssql_t_ihd_unit> mssql_t_ihd_unit { get; set; }
        public DbSet<mssql_t_ihd_user> mssql_t_ihd_user { get; set; }
        public DbSet<mssql_t_ihd_warehouse> mssql_t_ihd_warehouse { get; set; }
        public DbSet<mssql_t_process> mssql_t_process { get; set; }
        public DbSet<mssql_t_process_suppress> mssql_t_process_suppress { get; set; }
        public DbSet<mssql_t_register_useca> mssql_t_register_useca { get; set; }
        public DbSet<sysdiagram> sysdiagrams { get; set; }
        public DbSet<mssql_t_ihd_attach_file_buy> mssql_t_ihd_attach_file_buy { get; set; }
        public DbSet<mssql_t_ihd_goods_relate_invoice_buy> mssql_t_ihd_goods_relate_invoice_buy { get; set; }
        public DbSet<mssql_t_ihd_invoice_buy> mssql_t_ihd_invoice_buy { get; set; }
    }
}

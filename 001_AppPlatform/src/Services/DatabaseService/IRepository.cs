/*
 * Declares generic persistence calls for entity types that must have a parameterless constructor.
 * Save, bulk save and lookup come in both synchronous and Task-based forms. Most calls take a
 * recursive flag that defaults to false. Rows are selected by a primary key passed as object or by
 * a LINQ expression filter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace App.Platform.Services.DatabaseService
{
    public interface IRepository
    {
        void Save<T>(T entity, bool recursive = false) where T : new();

        void SaveAll<T>(IList<T> models, bool recursive = false) where T : new();

        void DeleteAll<T>(bool recursive = false) where T : new();

        T Get<T>(object pk, bool recursive = false) where T : new();

        T Get<T>(Expression<Func<T, bool>> filter) where T : new();

        /// <summary>
        /// The filter defaults to null. The async GetAllAsync counterpart takes no filter at all.
        /// </summary>
        List<T> GetAll<T>(Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new();

        Task SaveAsync<T>(T entity, bool recursive = false) where T : new();

        Task SaveAllAsync<T>(IList<T> models, bool recursive = false) where T : new();

        Task<T> GetAsync<T>(object pk, bool recursive = false) where T : new();

        Task<List<T>> GetAllAsync<T>(bool recursive = false) where T : new();

        /// <summary>
        /// Takes no argument besides the type, so it answers per type, not per entity.
        /// </summary>
        bool IsExist<T>() where T : new();

        /// <summary>
        /// Both the condition and the column names are plain strings, so the compiler checks
        /// neither.
        /// </summary>
        T GetSpecificProperties<T>(string where, params string[] columnNames) where T : new();

        void ClearTables();
    }
}

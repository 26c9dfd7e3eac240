/*
 * Declares a type lookup contract: one type by full name under a caller-chosen string comparison,
 * the assembly list, and four overloads that search for classes of a given type, generically or by
 * Type, over default or given assemblies.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace dotNetPOS.Libraries
{
    /// <summary>
    /// 类型查找接口
    /// </summary>
    public interface ITypeFinder
    {
        Type FindClassOfType(string fullName, StringComparison stringComparison);

        IList<Assembly> GetAssemblies();

        /// <summary>
        /// When callers omit onlyConcreteClasses, every overload passes true.
        /// </summary>
        IEnumerable<Type> FindClassesOfType<T>(bool onlyConcreteClasses = true);

        IEnumerable<Type> FindClassesOfType<T>(IEnumerable<Assembly> assemblies, bool onlyConcreteClasses = true);

        IEnumerable<Type> FindClassesOfType(Type assignTypeFrom, bool onlyConcreteClasses = true);

        IEnumerable<Type> FindClassesOfType(Type assignTypeFrom, IEnumerable<Assembly> assemblies, bool onlyConcreteClasses = true);
    }
}

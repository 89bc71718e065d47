using System;
using System.Collections.Generic;

namespace Renvonor.Ioc.Injection
{
    /// <summary>
    /// Registro das classes do app: cada tipo pedido a Resolver é criado pela fábrica registrada
    /// para ele no início do app.
    /// </summary>
    public static class Injector
    {
        static readonly Dictionary<Type, Func<object>> _fabricas = new Dictionary<Type, Func<object>>();

        public static void Registrar<T>(Func<T> fabrica) where T : class
        {
            lock (_fabricas)
                _fabricas[typeof(T)] = fabrica;
        }

        public static T Resolver<T>() where T : class
        {
            Func<object> fabrica;
            lock (_fabricas)
                if (!_fabricas.TryGetValue(typeof(T), out fabrica))
                    throw new InvalidOperationException($"{typeof(T).Name} não foi registrado no Injector.");

            return (T)fabrica();
        }
    }
}

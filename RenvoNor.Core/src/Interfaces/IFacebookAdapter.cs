/*
 * Login hands back its LoginUsuarioDTO through a callback rather than a return value, and sharing
 * takes a video URL.
 */
using RenvoNor.Core.DTO;
using System;

namespace RenvoNor.Core.Interfaces
{
    public interface IFacebookAdapter
    {
        void Logar(Action<LoginUsuarioDTO> callback);

        void Compartilhar(string urlVideo);
    }
}
